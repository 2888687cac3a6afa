/*
 * Handles the step after the server confirms the connection: records a guest session if none is
 * stored, hides the spinner and shows the main menu.
 */
using System;
using Planet.Controller.Shared.Spinner;
using Planet.Enums;
using Planet.Model.Options;

namespace Planet.Controller.Account
{
    public interface IAccountController
    {
        event Action EscapePressed;
        event Action QuitGame;
        void ProcessConnectionSuccessful();
    }

    public class AccountController : IAccountController
    {
        private readonly IOptions _options;
        private readonly ISpinnerController _spinnerController;
        private readonly IMainMenuController _mainMenuController;

        public AccountController(IOptions options, ISpinnerController spinnerController, IMainMenuController mainMenuController)
        {
            _options = options;
            _spinnerController = spinnerController;
            _mainMenuController = mainMenuController;
        }

        public event Action EscapePressed;

        public event Action QuitGame;

        public void ProcessConnectionSuccessful()
        {
            // Only a first run, where the stored type is still None, is switched to Guest; a
            // stored Guest or Facebook value is kept. The write goes through Options to
            // PlayerPrefs, so it persists.
            if (_options.LastSessionType == SessionType.None)
                _options.LastSessionType = SessionType.Guest;
            _spinnerController.Close();
            _mainMenuController.Show();
        }
    }
}
