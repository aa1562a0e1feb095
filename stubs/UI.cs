// Stand-in for Unity's UI, events, assets, camera and audio (UnityEngine.UI, UnityEngine.Events,
// TMPro, Sprite, Texture2D, Camera, AudioClip, AudioSource): plain data that the scripts set and
// read. Nothing is rendered; the sound device prints what it plays. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Plain data holders for events, widgets, assets, camera and audio; AudioSource reports its
    /// calls through Debug.Log.
    /// </summary>
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray()) listener();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>
        /// Unity returns the first enabled camera tagged MainCamera; this stub returns any active
        /// Camera.
        /// </summary>
        public static Camera main => FindAnyObjectByType<Camera>();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            Debug.Log($"[Audio] play {clip}{(loop ? " (loop)" : "")}");
        }

        public void Stop()
        {
            if (isPlaying) Debug.Log($"[Audio] stop {clip}");
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale) =>
            Debug.Log($"[Audio] one shot {oneShot} at volume {volumeScale}");
    }
}
