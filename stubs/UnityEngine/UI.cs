// Part of the engine stand-in (stubs/UnityEngine): UI components, events and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Button : Behaviour
    {
        /// <summary>
        /// Runtime listeners are not copied to a clone.
        /// </summary>
        [NonSerialized]
        Events.UnityEvent _onClick = new Events.UnityEvent();

        public Events.UnityEvent onClick { get { return _onClick; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame, or at once outside a frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Host.LoadScene(sceneName);
        }
    }
}
