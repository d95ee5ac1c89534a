// Stand-in for the engine (not the engine itself): UI, text and scene loading, as src/ calls them.
using System;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        internal override string Show() => sprite?.name;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Action onClick;

        internal override string Show() => "button" + (enabled ? "" : " disabled") + (interactable ? "" : " not interactable");
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        internal override string Show() => $"\"{text.Replace(Environment.NewLine, " | ")}\"";
    }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text = "";
        internal override string Show() => $"[{text}]";
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    // Loads and unloads take effect at the start of the next frame.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) =>
            Engine.sceneChanges.Add(() => Engine.Load(sceneBuildIndex, mode == LoadSceneMode.Additive));

        public static void UnloadSceneAsync(int sceneBuildIndex) =>
            Engine.sceneChanges.Add(() => Engine.Unload(sceneBuildIndex));
    }
}
