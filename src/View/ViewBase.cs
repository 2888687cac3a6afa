/*
 * Switches views on and off through their game object's active flag. Interactive views start
 * hidden and refresh their localized text on each language change and before each Show; they also
 * turn an Escape key-down seen in Update into the EscapePressed event.
 */
using System;
using Planet.Enums;
using Planet.Enums.View;
using UnityEngine;
using Uniject;

namespace Planet.View
{
    public abstract class ViewBase : TestableComponent
    {
        protected ViewBase(TestableGameObject obj)
            : base(obj)
        {
        }

        public virtual void Show()
        {
            Obj.GameObject.SetActive(true);
        }

        public void Hide()
        {
            Obj.GameObject.SetActive(false);
        }
    }

    public abstract class InteractableViewBase : ViewBase
    {
        protected InteractableViewBase(TestableGameObject obj)
            : base(obj)
        {
            Hide();
            LangResources.LanguageChanged += UpdateLocalization;
        }

        public event Action EscapePressed;

        public override void Show()
        {
            // Refreshing before activation means the first visible frame already has the current
            // language's strings.
            UpdateLocalization();
            base.Show();
        }

        public override void Update()
        {
            // GetKeyDown is true only in the frame the key went down, so holding Escape raises the
            // event once.
            if (Input.GetKeyDown(KeyCode.Escape))
                OnEscapePressed();
        }

        protected abstract void UpdateLocalization();

        protected void OnEscapePressed()
        {
            if (EscapePressed != null)
                EscapePressed();
        }
    }

    public interface IBackgroundView
    {
        void SetFadeSpriteState(bool state, float alpha = 0.4f);
    }

    public interface IMainMenuView
    {
        event Action<MainMenuButtonType> ButtonClicked;
        event Action<string> LocalizationChanged;
        event Action EscapePressed;
        void Show();
    }

    public interface IOnlineHelpView
    {
        event Action<HelpType> ButtonClicked;
        event Action EscapePressed;
        void Show();
    }
}
