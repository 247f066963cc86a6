// Stand-in for the Unity engine's UI (a host program, not rebuilt): the fields that the game's
// scripts read and write. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        /// <summary>Twenty units a character, as a font of size 20 would roughly take.</summary>
        public float preferredWidth { get { return (text ?? "").Length * 20f; } }
    }

    public class InputField : Component
    {
        public string text = "";
    }

    public class Toggle : Component
    {
        public bool isOn;
    }
}

// A namespace exists for another assembly only when it holds a type.
namespace UnityEngine.EventSystems { internal class Namespace { } }

// The DOTween asset, which the scripts only name in a using.
namespace DG.Tweening { internal class Namespace { } }
