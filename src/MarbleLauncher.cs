/*
 * Lets the player drag a marble with one finger and throw it by releasing. Each new marble is
 * created under this object, held at a fixed depth in front of the camera, with gravity and its
 * collider switched off. On release it gets a velocity from the drag, its collider and gravity
 * come on, it is scheduled for destruction after five seconds, and reloading starts. Once
 * reloadDelay has passed, the next marble is created with the next ID. Touches are ignored while
 * reloading or while the player is inside the boundary.
 */
using UnityEngine;
using UnityEngine.XR.ARFoundation;


public class MarbleLauncher : MonoBehaviour
{
    [SerializeField]
    private GameObject marblePrefab;
    private GameObject marble;
    private Vector3 previousPosition = Vector3.zero;
    private Vector3 startingPosition;
    private Touch touch;
    private Rigidbody rb;
    private bool fired;
    private float throwTimer = 0.1f;
    [SerializeField]
    private float reloadDelay = 1f;
    private float reloadTimer;
    private bool reloading;
    Player player;
    private int marbleCounter;
    [SerializeField]
    private float forceMultiplier = 2f;
    private AudioSource audio;
    [SerializeField]
    public AudioClip throwSfx;

    void Start()
    {
        player = FindObjectOfType<Player>();
        audio = GetComponent<AudioSource>();
        CreateNewMarble();
    }

    // Update is called once per frame
    void Update()
    {
        if (reloading)
        {
            reloadTimer += Time.deltaTime;
        } 
        // The reload timer only grows while reloading, so a new marble appears once more than
        // reloadDelay seconds have passed since a throw.
        if (reloadTimer > reloadDelay)
        {
            reloading = false;
            reloadTimer = 0;
            CreateNewMarble();
        }

        if (Input.touchCount > 0 & (!reloading && !player.inBoundary))
        {
            touch = Input.GetTouch(0);
            // start position of the marble
            if (touch.phase == TouchPhase.Began)
            {
                // This object's local z, taken when the marble was created, is used as the
                // distance from the camera.
                marble.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, startingPosition.z));
                previousPosition = marble.transform.position;
            }
            // Moves the marble at the start of the touch
            if (touch.phase == TouchPhase.Moved)
            {
                // throwTimer starts at 0.1 and only grows, so the velocity division on release
                // never divides by zero.
                throwTimer += Time.deltaTime;
                marble.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, startingPosition.z));
            }
            // Releases the marble at the end of the touch
            if (touch.phase == TouchPhase.Ended)
            {
                rb.useGravity = true;
                // Velocity is the displacement from touch start to release, divided by the time
                // spent moving plus the 0.1 base, times forceMultiplier. For example, 0.3 units
                // over 0.2 seconds gives 0.3/0.3 = 1, times 2 = 2 units per second.
                rb.velocity = ((marble.transform.position - previousPosition)/throwTimer) * forceMultiplier;
                fired = true;
                throwTimer = 0.1f;
                reloading = true;
                marble.GetComponent<Collider>().enabled = true;
                marble.GetComponent<Marble>().InvokeDestroyMarble();
                audio.PlayOneShot(throwSfx,1);
                if (FindObjectOfType<ARSessionOrigin>())
                {
                    // Reparenting the thrown marble means it stops following this object's
                    // movement.
                    marble.transform.parent = FindObjectOfType<ARSessionOrigin>().transform;
                }
                else
                {
                    // DetachChildren unparents every child of this object, not only the marble.
                    transform.DetachChildren();
                }
            }
        }
    }

    void CreateNewMarble()
    {
        marbleCounter += 1;
        marble = Instantiate(marblePrefab);
        marble.transform.parent = this.gameObject.transform;
        startingPosition = this.transform.localPosition;
        rb = marble.GetComponent<Rigidbody>();
        // A new marble sits horizontally centred, one eighth of the screen height up from the
        // bottom.
        marble.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 8, startingPosition.z));
        marble.GetComponent<Marble>().RandomMaterial();
        marble.GetComponent<Marble>().AssignID(marbleCounter);
        marble.transform.rotation = Random.rotation;
        marble.GetComponent<Collider>().enabled = false;
        rb.useGravity = false;
    }
}
