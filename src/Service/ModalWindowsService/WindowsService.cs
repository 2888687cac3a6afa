/*
 * Runs the modal windows; WindowsService only groups the two controllers. Both controllers wrap
 * the same WindowView and subscribe to its ButtonClicked. Each sets a _shown flag when it opens
 * the window and ignores clicks while the flag is unset, so a click reaches only the controller
 * that opened the window. The dialog controller shows two-button prompts and reports the button
 * pressed; the message controller shows a one-button notice and reports its stored market URL.
 */
using System;
using Planet.Enums;
using Planet.Enums.View;
using Planet.View.Windows;

namespace Planet.Service.ModalWindowsService
{
    public interface IWindowsService
    {
        IDialogWindowController DialogWindowController { get; }
        IMessageWindowController MessageWindowController { get; }
    }

    public interface IDialogWindowController
    {
        event Action<WindowButtonType> Closed;
        event Action<WindowButtonType, object> ClosedWithArg;
        void ShowQuitGameDialog();
        void ShowUpdateAvailableDialog();
    }

    public interface IMessageWindowController
    {
        event Action<object> ClosedWithArg;
        void ShowCriticalUpdateAvailableMessage(string marketUrl);
    }

    public class WindowsService : IWindowsService
    {
        public WindowsService(IDialogWindowController dialogWindowController, IMessageWindowController messageWindowController)
        {
            DialogWindowController = dialogWindowController;
            MessageWindowController = messageWindowController;
        }

        public IDialogWindowController DialogWindowController { get; private set; }

        public IMessageWindowController MessageWindowController { get; private set; }
    }

    public class DialogWindowController : IDialogWindowController
    {
        private readonly WindowView _windowView;
        private bool _shown;

        public DialogWindowController(WindowView windowView)
        {
            _windowView = windowView;
            _windowView.ButtonClicked += WindowViewOnButtonClicked;
        }

        public event Action<WindowButtonType> Closed;

        public event Action<WindowButtonType, object> ClosedWithArg;

        public void ShowQuitGameDialog()
        {
            Show(LangResources.Windows.QuitGame, LangResources.Common.Yes, LangResources.Common.No);
        }

        public void ShowUpdateAvailableDialog()
        {
            Show(LangResources.Messages.UpdateAvailable, LangResources.Windows.Update, LangResources.Windows.Later);
        }

        private void Show(string text, string positive, string negative)
        {
            // Set before showing, so the click that closes this window is accepted.
            _shown = true;
            _windowView.Show(text, positive, negative, null);
        }

        private void WindowViewOnButtonClicked(WindowButtonType buttonType)
        {
            if (!_shown)
                return;
            // Cleared before the events fire, so a handler can open another dialog and that
            // dialog's click is still handled; a repeated click on a window already handled is
            // ignored.
            _shown = false;
            if (Closed != null)
                Closed(buttonType);
            // This controller always passes null as the argument.
            if (ClosedWithArg != null)
                ClosedWithArg(buttonType, null);
        }
    }

    public class MessageWindowController : IMessageWindowController
    {
        private readonly WindowView _windowView;
        private bool _shown;
        private string _marketUrl;

        public MessageWindowController(WindowView windowView)
        {
            _windowView = windowView;
            _windowView.ButtonClicked += WindowViewOnButtonClicked;
        }

        public event Action<object> ClosedWithArg;

        public void ShowCriticalUpdateAvailableMessage(string marketUrl)
        {
            _shown = true;
            // Kept until the click, so the handler receives the URL given when the message was
            // opened.
            _marketUrl = marketUrl;
            _windowView.Show(LangResources.Messages.CriticalUpdateAvailable, null, null, LangResources.Windows.Update);
        }

        private void WindowViewOnButtonClicked(WindowButtonType buttonType)
        {
            // Any button closes this window with the stored URL; the button type is not passed on.
            if (!_shown)
                return;
            _shown = false;
            if (ClosedWithArg != null)
                ClosedWithArg(_marketUrl);
        }
    }
}
