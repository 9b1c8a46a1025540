// Plain stand-in for the Unity engine's UI and TextMeshPro controls, which are not on these
// machines: values, colours and change events, with only the members that src/ calls and that the
// start needs to wire a control to its handler; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        Action<T> listeners;

        public void AddListener(Action<T> call) => listeners += call;

        /// <summary>Sets the control's value and raises the event only when the value changes.</summary>
        internal void Change(ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            listeners?.Invoke(value);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Toggle : Component
    {
        public readonly UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on;

        public bool isOn { get => on; set => onValueChanged.Change(ref on, value); }
    }

    public class Slider : Component
    {
        public readonly UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public bool interactable = true;
        float current;

        public float value { get => current; set => onValueChanged.Change(ref current, value); }
    }

    public class Image : Component
    {
        public Color color;
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.Events;

    public class TextMeshProUGUI : Component
    {
        public string text;
        public Color color;
    }

    public class TMP_Dropdown : Component
    {
        public readonly UnityEvent<int> onValueChanged = new UnityEvent<int>();
        public readonly List<string> options = new List<string>();
        public string captionText;
        int current;

        /// <summary>Kept within the options.</summary>
        public int value
        {
            get => current;
            set
            {
                onValueChanged.Change(ref current, WithinOptions(value));
                RefreshShownValue();
            }
        }

        public void SetValueWithoutNotify(int input)
        {
            current = WithinOptions(input);
            RefreshShownValue();
        }

        int WithinOptions(int index) => Math.Clamp(index, 0, Math.Max(0, options.Count - 1));

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> options) => this.options.AddRange(options);
        public void RefreshShownValue() => captionText = options.Count > 0 ? options[current] : "";
    }
}
