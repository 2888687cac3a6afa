/*
 * NGUI button helper: finds its Label and Background children in Awake and raises Clicked when
 * NGUI sends OnClick. The Enabled setter turns the button's input and look on or off together.
 */
using System;
using UnityEngine;

namespace Planet.Tools.NGUIExtensions
{
    public class UIButtonAdv : MonoBehaviour
    {
        public event Action Clicked;

        public UILabel Label { get; private set; }

        public UISprite Background { get; private set; }

        public bool Enabled
        {
            set
            {
                // Disabling the collider stops clicks, and the label copies the background tint,
                // white when enabled and gray when disabled. Awake must have run first, because
                // Label and Background are null before it.
                GetComponent<BoxCollider>().enabled = value;
                Background.color = value ? Color.white : Color.gray;
                Label.color = Background.color;
            }
        }

        private void Awake()
        {
            Label = transform.Find("Label").GetComponent<UILabel>();
            Background = transform.Find("Background").GetComponent<UISprite>();
        }

        private void OnClick()
        {
            if (Clicked != null)
                Clicked();
        }
    }

    public static class UIWidgetExtensions
    {
        public static void SetUnifiedAnchor(this UIWidget widget, Transform target)
        {
            widget.SetAnchor(target);
        }
    }
}
