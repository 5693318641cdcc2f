// Stand-in for the Unity engine's UI package: the UI components that the game's scripts use, with
// no rendering; the host prints them.
using System;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class InputField : MonoBehaviour
    {
        public class SubmitEvent
        {
            private event Action<string> listeners = delegate { };

            public void AddListener(Action<string> call) => listeners += call;
            public void RemoveAllListeners() => listeners = delegate { };
            public void Invoke(string value) => listeners(value);
        }

        public string text = string.Empty;
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// <summary>What the user does on finishing an edit: the text is set, then onEndEdit is raised.</summary>
        public void EndEdit(string value)
        {
            text = value;
            onEndEdit.Invoke(value);
        }
    }
}
