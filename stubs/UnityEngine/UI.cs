// Stand-in for the Unity engine: the UI components (UnityEngine.UI) and the click event (UnityEngine.Events).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    /// <summary>value stays between 0 and maxValue.</summary>
    public class Slider : Behaviour
    {
        float max = 1, current;

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                this.value = current;
            }
        }

        public float value
        {
            get => current;
            // The minimum is fixed at 0 in this stub; Unity's Slider has a settable minValue to
            // clamp against.
            set => current = Math.Clamp(value, 0, max);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToList()) listener();
        }
    }
}
