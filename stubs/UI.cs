// Stand-in for Unity's UI (UnityEngine.UI), UnityEngine.Events, UnityEngine.EventSystems,
// UnityEngine.SceneManagement and TextMeshPro (TMPro), written from what the scene scripts call.
// Host.Click hands a click to the UI; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToList())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    // Anything on the canvas that can be seen and hit by a click.
    public class Graphic : Behaviour
    {
        public Color color;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public Image image => GetComponent<Image>();
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        void Awake() => current = this;

        // True when an active image or text lies under the mouse.
        public bool IsPointerOverGameObject() => Host.GraphicAt(Input.mousePosition) != null;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The other scenes are not in this project: the game scene is left and the run ends.
        public static void LoadScene(string sceneName)
        {
            System.Console.WriteLine("scene " + sceneName);
            Host.left = sceneName;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Text { }
}
