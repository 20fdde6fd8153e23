// Stand-in for Unity's UI and scene modules (UnityEngine.UI, UnityEngine.SceneManagement), part of
// the engine this machine lacks: the members the game's scripts call. Nothing is drawn; the
// components keep the values set on them. SceneManager.Builder is the host's: it builds a scene.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Slider : Behaviour
    {
        public float value, minValue, maxValue = 1f;
    }

    public class Dropdown : Behaviour
    {
        public int value;
    }

    public class ContentSizeFitter : Behaviour
    {
        public void SetLayoutVertical() { }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        internal static int active;
        internal static int? pending;

        /// <summary>The host's: builds scene i, as the scene file would.</summary>
        public static Action<int> Builder;

        /// <summary>The scene loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
    }
}
