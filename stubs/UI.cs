// Stand-in for the game engine's UI (UnityEngine.UI): a text label and an image, each keeping what
// the game set on it.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
