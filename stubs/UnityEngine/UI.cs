// Stand-in for Unity's UI: texts, images and buttons that hold their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color = Color.black;
    }

    public class Image : Behaviour
    {
        float fill = 1f;

        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp(value, 0, 1); } }
    }

    public class Button : Behaviour
    {
        /// <summary>
        /// Calls listeners in the order they were added; Unity's RemoveListener is absent.
        /// </summary>
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) { listeners.Add(call); }

            public void Invoke()
            {
                foreach (var call in listeners) call();
            }
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
