/*
 * Acts as the game's root component. Its constructor wires the connection, account, menu, window
 * and action services together, starts the connection and the ad session, and installs a log
 * callback that reports uncaught exceptions. Connection events drive the spinner, the update
 * dialogs and the game state, which is reset to Init after network errors or a required-state
 * problem. Focus changes swap the screen sleep timeout and, if the connection dropped while
 * unfocused, reconnect. The quit paths end in QuitGame, while OnApplicationQuit sends a disconnect
 * action before stopping threads.
 */
using System;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Planet.Ads;
using Planet.Controller;
using Planet.Controller.Account;
using Planet.Controller.Network;
using Planet.Controller.Shared.Spinner;
using Planet.Enums;
using Planet.Enums.View;
using Planet.Service.ModalWindowsService;
using Ninject;
using Planet.Tools;
using Planet.Service.Network;
using protocol;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Planet
{
    using Uniject;
    using Uniject.Impl;

    public class Application : TestableComponent
    {
        /// <summary>
        /// This is set by the first successful connection and never cleared in this class;
        /// focus-triggered reconnects happen only once it is true.
        /// </summary>
        private bool _isApplicationStarted;

        /// <summary>
        /// This is set when a network error arrives while the app is unfocused and cleared on each
        /// successful connection; OnApplicationFocus reconnects while it is set.
        /// </summary>
        private bool _connectionLostOnUnfocusedApplication;

        private bool _isFocused;

        /// <summary>
        /// Holds the game's sleep timeout while the app is unfocused, because the screen timeout is
        /// switched to the system setting until focus returns.
        /// </summary>
        private int _savedTimeout = SleepTimeout.SystemSetting;

        private readonly IMainMenuController _mainMenuController;
        private readonly ISpinnerController _spinnerController;
        private readonly IConnectionService _connectionService;
        private readonly IAccountController _accountController;
        private readonly IWindowsService _windowsService;
        private readonly IProcessActionService _processActionService;
        private readonly IThreadController _threadController;

        /// <summary>
        /// Stack-trace substrings; an exception whose trace contains any of them is neither logged
        /// nor reported by ExceptionHandler.
        /// </summary>
        private readonly string[] _exceptions = new[] { "UpdateFingerTouchMap", "UIPanel.cs:", "AndroidJavaRunnableProxy", "UIWidget.GetSides" };

        [Inject]
        public Application([Specify(Path = "Scripts")]TestableGameObject obj, IConnectionService connectionService, IAccountController accountController,
            ISpinnerController spinnerController, IMainMenuController mainMenuController, IWindowsService windowsService, IProcessActionService processActionService,
            IThreadController threadController)
            : base(obj)
        {
            Flurry.StartSession();
            _mainMenuController = mainMenuController;
            _accountController = accountController;
            _connectionService = connectionService;
            _windowsService = windowsService;
            _processActionService = processActionService;
            _processActionService.RequiredGameStateProblem += ProcessActionServiceOnRequiredGameStateProblem;
            _threadController = threadController;
            accountController.EscapePressed += OnEscapePressed;
            accountController.QuitGame += AccountControllerOnQuitGame;
            mainMenuController.ShowBackground(true);
            mainMenuController.EscapePressed += OnEscapePressed;
            _spinnerController = spinnerController;
            _spinnerController.Show(WaitingType.Connecting);
            _connectionService.ConnectionSuccessful += ConnectionServiceOnConnectionSuccessful;
            _connectionService.Reconnecting += ConnectionServiceOnReconnecting;
            _connectionService.UpdateNeeded += ConnectionServiceOnUpdateNeeded;
            _connectionService.NetworkErrorHappened += ConnectionServiceOnNetworkErrorHappened;
            // The connection starts here, with the success, reconnect, update and error handlers
            // already attached.
            _connectionService.Connect();
            _connectionService.PerformQuit += ConnectionServiceOnPerformQuit;
            AdsManager.StartSession(Debug.isDebugBuild);
            // The callback is registered threaded, so ExceptionHandler may run off the main thread
            // for messages logged from other threads.
            UnityEngine.Application.RegisterLogCallbackThreaded(ExceptionHandler);
        }

        void ExceptionHandler(string condition, string stacktrace, LogType type)
        {
            // Only exceptions are handled; errors, warnings and plain logs pass through untouched.
            // A trace that contains, for example, a frame from UIPanel.cs returns early with no
            // log and no report.
            if (type == LogType.Exception)
            {
                for (int i = 0; i < _exceptions.Length; i++)
                {
                    if (stacktrace.Contains(_exceptions[i]))
                    {
                        return;
                    }
                }
                Logger.LogError(string.Format("{0}: {1}\n{2}", type, condition, stacktrace));
                global::Tools.ProblemReportSender.SendReportAProblem("Uncaught exception");
            }
        }
        private void ProcessActionServiceOnRequiredGameStateProblem()
        {
            global::Tools.ProblemReportSender.SendReportAProblem("RequiredGameStateProblem");
            // After the report, the state is reset to Init before the connection is dropped.
            _processActionService.SetGameState(GameState.Init);
            _connectionService.Disconnect();
        }

        private void ConnectionServiceOnNetworkErrorHappened()
        {
            // An error while in the background is only remembered, and the reconnect waits for
            // OnApplicationFocus(true). The game state is reset to Init in either case.
            if (!_isFocused)
            {
                _connectionLostOnUnfocusedApplication = true;
            }
            _processActionService.SetGameState(GameState.Init);
        }

        void AccountControllerOnQuitGame()
        {
            QuitGame();
        }

        void ConnectionServiceOnReconnecting()
        {
            _spinnerController.Show(WaitingType.Connecting);
        }

        void ConnectionServiceOnUpdateNeeded(ClientUpdateUrgency clientUpdateUrgency, string marketUrl)
        {
            // The connecting spinner is closed before any dialog opens, and an unknown urgency
            // throws ArgumentOutOfRangeException.
            _spinnerController.Close();
            switch (clientUpdateUrgency)
            {
                case ClientUpdateUrgency.UpdateAvailable:
                    // A normal update only offers the dialog; its handler resumes login afterwards
                    // whichever button is pressed.
                    _windowsService.DialogWindowController.ShowUpdateAvailableDialog();
                    _windowsService.DialogWindowController.ClosedWithArg += UpdateAvailableDialogOnClosed;
                    break;
                case ClientUpdateUrgency.CriticalUpdateAvailable:
                    // A critical update stops the connection, and closing the message opens the
                    // store page and quits.
                    _connectionService.Stop();
                    _windowsService.MessageWindowController.ShowCriticalUpdateAvailableMessage(marketUrl);
                    _windowsService.MessageWindowController.ClosedWithArg += CriticalUpdateAvailableOnClosed;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("clientUpdateUrgency");
            }


        }

        private void CriticalUpdateAvailableOnClosed(object marketUrl)
        {
            // The handler detaches itself first so it runs once per message. A null or empty URL
            // falls back to the built-in store link.
            _windowsService.MessageWindowController.ClosedWithArg -= CriticalUpdateAvailableOnClosed;
            
            var url = (string) marketUrl;
            UnityEngine.Application.OpenURL(string.IsNullOrEmpty(url) ? "market://details?id=com.example.game" : url);
            QuitGame();
        }

        void ConnectionServiceOnConnectionSuccessful()
        {
            Logger.Log(Logger.LogComponents.Network, "ConnectionServiceOnConnectionSuccessful");
            // Clearing the flag here ends the reconnect attempts in OnApplicationFocus.
            _connectionLostOnUnfocusedApplication = false;
            _isApplicationStarted = true;
            _accountController.ProcessConnectionSuccessful();
        }

        private void OnEscapePressed()
        {
            _windowsService.DialogWindowController.ShowQuitGameDialog();
            // The close handler detaches itself when it runs, so it is attached again for each
            // dialog shown.
            _windowsService.DialogWindowController.Closed += QuitGameDialogOnClosed;
        }

        private void QuitGameDialogOnClosed(WindowButtonType windowButtonType)
        {
            _windowsService.DialogWindowController.Closed -= QuitGameDialogOnClosed;
            switch (windowButtonType)
            {
                case WindowButtonType.Positive:
                    QuitGame();
                    break;
                case WindowButtonType.Negative:
                    break;
                // Only Positive and Negative are expected from this dialog; Neutral or any other
                // value throws.
                default:
                    throw new ArgumentOutOfRangeException("windowButtonType");
            }
        }


        private void ConnectionServiceOnPerformQuit()
        {
            QuitGame();
        }

        private void UpdateAvailableDialogOnClosed(WindowButtonType windowButtonType, object marketUrl)
        {
            _windowsService.DialogWindowController.ClosedWithArg -= UpdateAvailableDialogOnClosed;

            var url = (string) marketUrl;
            switch (windowButtonType)
            {
                case WindowButtonType.Positive:
                    UnityEngine.Application.OpenURL(string.IsNullOrEmpty(url) ? "market://details?id=com.example.game" : url);
                    break;
                case WindowButtonType.Negative:
                case WindowButtonType.Neutral:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("windowButtonType");
            }
            // Login resumes after the dialog whatever the choice, including after opening the
            // store link.
            _accountController.ProcessConnectionSuccessful();
        }

        public override void OnApplicationQuit()
        {
            // When connected, shutdown waits for the disconnect action to be sent. ActionSent is
            // hooked, the action is queued and a graceful disconnect is started, and
            // ConnectionServiceOnSendingFinished then forces the disconnect and destroys the
            // threads. Without a connection, the threads are destroyed at once.
            if (_connectionService.IsConnected)
            {
                _connectionService.ActionSent += ConnectionServiceOnActionSent;
                _processActionService.DisconnectAction();
                _connectionService.GracefulDisconnect();
            }
            else
            {
                _threadController.Destroy();
            }
        }

        private void ConnectionServiceOnActionSent(ProtoAction protoAction)
        {
            // Other action types are ignored, and the handler stays attached until the disconnect
            // action passes.
            if (protoAction.ProtoActionType.Equals(pMessage.Type.MTYPE_CLIENT_DISCONNECTED))
            {
                ConnectionServiceOnSendingFinished();
            }
        }
        private void ConnectionServiceOnSendingFinished()
        {
            _connectionService.ActionSent -= ConnectionServiceOnActionSent;
            _connectionService.ForceDisconnect();
            _threadController.Destroy();
        }

        public override void OnApplicationFocus(bool focusStatus)
        {
            if(focusStatus) ImmersiveModeEnabler.HideNavigationBar();
            _isFocused = focusStatus;
            _connectionService.GameWithFocus = _isFocused;
            if (!focusStatus)
            {
                // Losing focus stores the game's timeout and applies the system setting; regaining
                // focus restores it. If the game had set NeverSleep, the system setting applies in
                // the background and NeverSleep returns on refocus.
                _savedTimeout = Screen.sleepTimeout;
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
            else
            {
                Screen.sleepTimeout = _savedTimeout;
            }
            // Reconnects only after a first successful connect and an error received while
            // unfocused. An open connection is closed first, and Connect runs only if no attempt
            // is under way. The flag stays set until ConnectionServiceOnConnectionSuccessful, so
            // each later focus gain retries.
            if (_isApplicationStarted && focusStatus && _connectionLostOnUnfocusedApplication)
            {
                _spinnerController.Show(WaitingType.None);
                if (_connectionService.IsConnected)
                {
                    _connectionService.Disconnect();
                }
                if (!_connectionService.ConnectionStarted)
                {
                    _connectionService.Connect();
                }

            }
            base.OnApplicationFocus(focusStatus);
        }

        private void QuitGame()
        {
            // Every quit path in this class ends here.
            UnityEngine.Application.Quit();
        }


    }
}
