// Stand-in for Unity's UI components (UnityEngine.UI) and events (UnityEngine.Events) that the
// game's scripts use: Text, Image, Slider, Button and its click event. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = new Color(1f, 1f, 1f);
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        public float fillAmount = 1f;
    }

    public class Slider : Behaviour
    {
        float current;

        public float minValue;
        public float maxValue = 1f;

        /// <summary>Kept between minValue and maxValue.</summary>
        public float value {
            get => Mathf.Clamp(current, minValue, maxValue);
            set => current = Mathf.Clamp(value, minValue, maxValue);
        }
    }

    public class Button : Behaviour
    {
        Image targetImage;

        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();

        public Image image { get => targetImage ?? GetComponent<Image>(); set => targetImage = value; }
    }
}
