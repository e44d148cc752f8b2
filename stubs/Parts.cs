// A plain stand-in of the Unity engine, not the engine itself: camera, rendering, animation and UI
// parts hold their state and draw nothing; the speaker is the console; the AR device is pretended.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // A perspective camera with a 60 degree vertical field of view.
    public class Camera : Behaviour
    {
        const float Tan = 0.57735f;
        static float Aspect => (float)Screen.width / Screen.height;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        Vector3 Direction(float x, float y) =>
            transform.rotation * new Vector3((x / Screen.width * 2 - 1) * Tan * Aspect, (y / Screen.height * 2 - 1) * Tan, 1);

        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + Direction(p.x, p.y) * p.z;
        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, Direction(p.x, p.y));

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / l.z / Tan / Aspect + 1) / 2 * Screen.width, (l.y / l.z / Tan + 1) / 2 * Screen.height, l.z);
        }
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    // Play puts particles on show, Clear removes them.
    public class ParticleSystem : Component
    {
        public int particleCount { get; private set; }
        public void Play() => particleCount = 1;
        public void Clear() => particleCount = 0;
    }

    public class AudioClip : Object { }

    // The speaker is the console: each clip that starts playing prints its name.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("sound stopped: " + clip.name);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("sound: " + clip.name);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene loads at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.loading = sceneBuildIndex;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current => Object.FindObjectOfType<EventSystem>();

        // Nothing is drawn, so no touch is over the UI.
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.XR.ARFoundation
{
    public enum ARSessionState { None, SessionInitializing, SessionTracking }

    // A pretend AR device: the session tracks from its first frame.
    public class ARSession : MonoBehaviour
    {
        public static ARSessionState state { get; private set; }
        void Awake() => state = ARSessionState.SessionInitializing;
        void Update() => state = ARSessionState.SessionTracking;
    }

    public class ARSessionOrigin : MonoBehaviour { }
    public class ARPlaneManager : Behaviour { }
    public class ARPlane : MonoBehaviour { }
}
