// Stand-in for Unity's UI and TextMeshPro: the values the scripts set, for the start to show.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Image : EventSystems.UIBehaviour
    {
        public Sprite sprite;
    }

    public class Slider : EventSystems.UIBehaviour
    {
        public float value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.EventSystems.UIBehaviour
    {
        public string text;
    }
}
