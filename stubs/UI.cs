// Stand-in for Unity's UI (UnityEngine.UI) and TextMeshPro (TMPro): the fields that src/ sets.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Image : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
}

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Left,
        Right
    }

    public class TextMeshProUGUI : Component
    {
        public string text;
        public TextAlignmentOptions alignment;
    }
}
