/*
 * Links the main menu view to the stored options and the language table. The constructor copies
 * the saved language into LangResources and subscribes to the view. After that, language picks are
 * saved and applied, and Escape is passed on to this controller's own subscribers.
 */
using System;
using Planet.Enums;
using Planet.Model.Options;
using Planet.View;

namespace Planet.Controller
{
    public interface IMainMenuController
    {
        event Action EscapePressed;
        void ShowBackground(bool show);
        void Show();
    }

    public class MainMenuController : IMainMenuController
    {
        private readonly IMainMenuView _mainMenuView;
        private readonly IBackgroundView _backgroundView;
        private readonly IOptions _options;

        public MainMenuController(IMainMenuView mainMenuView, IBackgroundView backgroundView, IOptions options)
        {
            _mainMenuView = mainMenuView;
            _backgroundView = backgroundView;
            _options = options;
            // Setting this raises LanguageChanged, even when the value equals the current one.
            LangResources.CurrentLanguage = _options.CurrentLanguage;
            _mainMenuView.EscapePressed += MainMenuViewOnEscapePressed;
            _mainMenuView.LocalizationChanged += MainMenuViewOnLocalizationChanged;
        }

        public event Action EscapePressed;

        public void ShowBackground(bool show)
        {
            _backgroundView.SetFadeSpriteState(show);
        }

        public void Show()
        {
            _mainMenuView.Show();
        }

        private void MainMenuViewOnEscapePressed()
        {
            if (EscapePressed != null)
                EscapePressed();
        }

        private void MainMenuViewOnLocalizationChanged(string language)
        {
            // Both are updated: the option keeps the choice for the next launch, and the static
            // value switches the strings returned from now on.
            _options.CurrentLanguage = language;
            LangResources.CurrentLanguage = language;
        }
    }
}
