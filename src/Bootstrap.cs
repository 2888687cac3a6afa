/*
 * Builds the app at startup: Awake creates a Ninject kernel with Uniject's UnityModule and
 * registers each interface with its implementation. It then resolves Application, which makes the
 * kernel construct it and, in turn, whatever its constructor asks for.
 */
using Ninject;
using Planet.Controller;
using Planet.Controller.Account;
using Planet.Controller.Network;
using Planet.Controller.Shared.Spinner;
using Planet.Model.Options;
using Planet.Service.ModalWindowsService;
using Planet.Service.Network;
using Planet.View;
using Planet.View.Background;
using Planet.View.MainMenu.MainMenuView;
using Planet.View.MainMenu.OnlineHelpView;
using Planet.View.UIRootInheritor;
using Planet.View.Windows;
using UnityEngine;
using Uniject.Impl;

namespace Planet
{
    public class Bootstrap : MonoBehaviour
    {
        public IKernel Kernel { get; private set; }

        private void Awake()
        {
            Kernel = new StandardKernel(new UnityModule());
            // Every binding is singleton-scoped, so all consumers share one instance. For example,
            // the single WindowView goes to both DialogWindowController and
            // MessageWindowController, which is why each filters its clicks with its own shown
            // flag.
            Kernel.Bind<IOptions>().To<Options>().InSingletonScope();
            Kernel.Bind<IUIRootInheritor>().To<UIRootInheritor>().InSingletonScope();
            Kernel.Bind<IBackgroundView>().To<BackgroundView>().InSingletonScope();
            Kernel.Bind<IMainMenuView>().To<MainMenuView>().InSingletonScope();
            Kernel.Bind<IOnlineHelpView>().To<OnlineHelpView>().InSingletonScope();
            Kernel.Bind<WindowView>().ToSelf().InSingletonScope();
            Kernel.Bind<IWindowsService>().To<WindowsService>().InSingletonScope();
            Kernel.Bind<IDialogWindowController>().To<DialogWindowController>().InSingletonScope();
            Kernel.Bind<IMessageWindowController>().To<MessageWindowController>().InSingletonScope();
            Kernel.Bind<ISpinnerController>().To<SpinnerController>().InSingletonScope();
            Kernel.Bind<IMainMenuController>().To<MainMenuController>().InSingletonScope();
            Kernel.Bind<IAccountController>().To<AccountController>().InSingletonScope();
            Kernel.Bind<IThreadController>().To<ThreadController>().InSingletonScope();
            Kernel.Bind<IConnectionService>().To<ConnectionService>().InSingletonScope();
            Kernel.Bind<IProcessActionService>().To<ProcessActionService>().InSingletonScope();
            // Must come after all bindings, because resolution happens here and an interface that
            // is not yet bound could not be resolved.
            Kernel.Get<Application>();
        }
    }
}
