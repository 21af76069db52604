// Stand-in for the Unity engine: the UI components keep state only; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        private Color graphicColor = Color.white;

        public Color color
        {
            get => graphicColor;
            set => graphicColor = value;
        }
    }

    public class Image : Graphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        /// <summary>Clamped to 0..1, as in Unity.</summary>
        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Slider : Behaviour
    {
        public float value { get; set; }
    }

    public class Toggle : Behaviour
    {
        public bool isOn { get; set; }
    }

    public class Dropdown : Behaviour
    {
        public int value { get; set; }
    }
}
