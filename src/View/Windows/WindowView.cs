/*
 * Shows a message window with a text and up to three buttons, hiding any button whose label is
 * null. A click on any button hides the window and reports which button it was through
 * ButtonClicked.
 */
using System;
using Planet.Enums.View;
using Planet.Tools.NGUIExtensions;
using Uniject;

namespace Planet.View.Windows
{
    public class WindowView : ViewBase
    {
        [Specify("Text")]
        private UILabel _text;

        [Specify("PositiveButton")]
        private UIButtonAdv _positiveButton;

        [Specify("NegativeButton")]
        private UIButtonAdv _negativeButton;

        [Specify("NeutralButton")]
        private UIButtonAdv _neutralButton;

        public WindowView([Resource("Prefabs/View/Windows/Window", ScenePath = "UI Root/Windows")] TestableGameObject obj)
            : base(obj)
        {
            // Each lambda captures its own button type, so one handler serves all three buttons.
            _positiveButton.Clicked += () => OnButtonClicked(WindowButtonType.Positive);
            _negativeButton.Clicked += () => OnButtonClicked(WindowButtonType.Negative);
            _neutralButton.Clicked += () => OnButtonClicked(WindowButtonType.Neutral);
            Hide();
        }

        public event Action<WindowButtonType> ButtonClicked;

        /// <summary>
        /// For example, Show("Quit?", "Yes", "No", null) shows the text with the positive and
        /// negative buttons and hides the neutral one.
        /// </summary>
        public void Show(string text, string positive, string negative, string neutral)
        {
            _text.text = text;
            SetButton(_positiveButton, positive);
            SetButton(_negativeButton, negative);
            SetButton(_neutralButton, neutral);
            Show();
        }

        private static void SetButton(UIButtonAdv button, string text)
        {
            button.gameObject.SetActive(text != null);
            button.Label.text = text;
        }

        private void OnButtonClicked(WindowButtonType buttonType)
        {
            // Hiding first lets a ButtonClicked handler reopen the window with new text without
            // this call hiding it again afterwards.
            Hide();
            if (ButtonClicked != null)
                ButtonClicked(buttonType);
        }
    }
}
