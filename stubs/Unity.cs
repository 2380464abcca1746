// Stands in for Unity's UnityEngine.UI, UnityEngine.SceneManagement, UnityEngine.Audio and TextMesh Pro.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>
    /// A plain Action, unlike Unity's UnityEvent onClick.
    /// </summary>
    public class Button : Behaviour { public Action onClick; }

    // onDrag is what moving the bar by hand calls; setting value from code calls nothing.
    public class Scrollbar : Behaviour
    {
        public float value;
        public Action onDrag;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string current, next;
        public static void LoadScene(string name) => next = name;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer { }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour { public string text = ""; }
}
