/*
 * Drives a match through setup, countdown, play and the score screen. If an ARSession exists, it
 * waits for tracking, lets the player tap a detected plane to place the play area, and waits for
 * PlayButton to start the countdown. Without AR, it starts counting down at once. When the
 * countdown ends, it enables the MarbleLauncher, spawner, gameplay UI, GameTimer and music. The
 * GameTimer later calls EndGame, which stops launching, shows the score screen and saves the best
 * streak.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;

public class GameStateManager : MonoBehaviour
{
    /// <summary>
    /// ScoreScreen has no case in Update, so nothing runs per frame after EndGame.
    /// </summary>
    private enum GameState
    {
        Setup,
        Countdown,
        InGame,
        ScoreScreen
    }

    private GameState gameState;

    [SerializeField]
    private GameObject playAreaPrefab;
    private GameObject playArea;
    [SerializeField]
    private Text textBox;
    [SerializeField]
    private GameObject playButton;
    [SerializeField]
    private GameObject floorPlane;
    [SerializeField]
    private float countDownLimit;
    Player player;
    [SerializeField]
    private GameObject boundaryUI;
    [SerializeField]
    private GameObject gameplayUI;
    private float countDownTimer;
    [SerializeField]
    private AudioSource audio;
    [SerializeField]
    private AudioClip low;
    [SerializeField]
    private AudioClip high;
    private int prevCountdownNumber;
    [SerializeField]
    private AudioSource backgroundMusic;
    /// <summary>
    /// Player reads this flag to decide whether entering a boundary trigger counts.
    /// </summary>
    public bool AR = true;

    void Start()
    {
        player = FindObjectOfType<Player>();
        if (FindObjectOfType<ARSession>())
        {
            AR = true;
            gameState = GameState.Setup;
        }
        else
        {
            AR = false;
            gameState = GameState.Countdown;
            CountdownAudio();
        }

        FindObjectOfType<MarbleLauncher>().enabled = false;
        // With a limit of 3, the timer runs down from 4. Numbers show while it is above 1, and
        // "GO!" shows for the final second. This lines up with low beeps at 0, 1 and 2 seconds and
        // the high beep at 3.
        countDownTimer = countDownLimit + 1;
    }

    void Update()
    {
        switch (gameState)
        {
            case GameState.Setup:
                // Until AR tracking is established, only the scan prompt is shown and all input is
                // ignored.
                if (ARSession.state != ARSessionState.SessionTracking)
                {
                    textBox.text = "Scan Surfaces";
                    return;
                }
                if (this.playArea == null)
                {
                    textBox.text = "Tap to place play area";
                }
                if (Input.touchCount <= 0)
                {
                    return;
                }
                // Touches over UI, such as the play button, are skipped so that pressing the
                // button does not also move the play area.
                if (EventSystem.current.IsPointerOverGameObject(0))
                {
                    return;
                }
                Ray ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
                RaycastHit hit;
                // Only bit 8 is set, so the ray hits only objects on layer 8, and the hit must
                // also be tagged Plane.
                int layerMask = 1 << 8;
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask) && hit.transform.tag == "Plane")
                {
                    // The first valid tap creates the play area under the ARSessionOrigin and
                    // reveals the play button. Later taps only move it.
                    if (this.playArea == null)
                    {
                        playArea = Instantiate(playAreaPrefab, hit.point, Quaternion.identity,
                            FindObjectOfType<ARSessionOrigin>().transform);
                        playButton.SetActive(true);
                        textBox.text = "";
                    }
                    else
                    {
                        playArea.transform.position = hit.point;
                    }
                }

                break;
            case GameState.Countdown:
                CountDown();
                break;
            case GameState.InGame:
                if (this.boundaryUI != null)
                {
                    CheckBoundary();
                }

                break;
        }
    }

    public void PlayButton()
    {
        // Requires that a play area was placed during setup. Plane detection is then switched off
        // and every existing ARPlane is destroyed, leaving only this floor under the play area.
        Instantiate(floorPlane, playArea.transform);
        FindObjectOfType<ARPlaneManager>().enabled = false;
        playButton.SetActive(false);
        FindObjectsOfType<ARPlane>().ToList().ForEach(x =>
        {
            Destroy(x.gameObject);
        });
        textBox.fontSize = 200;
        CountdownAudio();
        gameState = GameState.Countdown;
    }

    void CountdownAudio()
    {
        // Schedules a low beep on each whole second from 0 up to below countDownLimit, then a high
        // beep at countDownLimit. A limit of 3 gives low beeps at 0, 1 and 2 seconds.
        for (int x = 0; x < countDownLimit; x++)
        {
            // Invoke finds the method by its string name, so renaming PlayLow or PlayHigh stops
            // the beeps without any compile error.
            Invoke("PlayLow", x);
        }
        Invoke("PlayHigh", countDownLimit);
    }

    void PlayLow()
    {
        audio.clip = low;
        audio.Play();
    }

    void PlayHigh()
    {
        audio.clip = high;
        audio.Play();
    }

    void CountDown()
    {
        countDownTimer -= Time.deltaTime;
        if (countDownTimer > 1f)
        {
            // Subtracting 0.5 before formatting to a whole number shows about the whole seconds
            // left; for example, 3.7 shows "3".
            textBox.text = (countDownTimer - 0.5f).ToString("0");
        }
        else
        {
            textBox.text = "GO!";
        }

        if (countDownTimer <= 0)
        {
            countDownTimer = countDownLimit;
            textBox.fontSize = 100;
            textBox.text = "";
            FindObjectOfType<MarbleLauncher>().enabled = true;
            gameState = GameState.InGame;
            // The spawner is optional here, but MarbleLauncher and GameTimer must exist in the
            // scene.
            FindObjectOfType<RandomTimeCircleSpawner>()?.SpawnerOn();
            gameplayUI.SetActive(true);
            FindObjectOfType<GameTimer>().StartTimer();
            backgroundMusic.Play();
        }
    }
    void CheckBoundary()
    {
        // Shows the boundary warning while the player is inside a boundary trigger and hides it
        // otherwise.
        if (player.inBoundary)
        {
            boundaryUI?.SetActive(true);
        }
        else
        {
            boundaryUI?.SetActive(false);
        }
    }
    public void EndGame()
    {
        FindObjectOfType<MarbleLauncher>().enabled = false;
        backgroundMusic.Stop();
        FindObjectOfType<ScoreScreen>().DisplayHighScoreScreen(FindObjectOfType<Score>().GetScore());
        // GetStreak returns the longest streak reached in this match, not the current one.
        int currentBestStreak = FindObjectOfType<Score>().GetStreak();
        // The stored best streak is only updated when the Streak key already exists;
        // MainMenuNavigation creates it as 0 when the menu loads.
        if (PlayerPrefs.HasKey("Streak"))
        {
            int bestStreakScore = PlayerPrefs.GetInt("Streak");
            if (currentBestStreak > bestStreakScore)
            {
                PlayerPrefs.SetInt("Streak", currentBestStreak);
            }
        }
        gameState = GameState.ScoreScreen;
    }
}
