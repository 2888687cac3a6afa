/*
 * Shows and hides the shared spinner view, choosing its label from the waiting type.
 */
using Planet.Enums;
using Planet.View.Shared.Spinner;

namespace Planet.Controller.Shared.Spinner
{
    public interface ISpinnerController
    {
        void Show(WaitingType waitingType);
        void Close();
    }

    public class SpinnerController : ISpinnerController
    {
        private readonly SpinnerView _spinnerView;

        public SpinnerController(SpinnerView spinnerView)
        {
            _spinnerView = spinnerView;
        }

        public void Show(WaitingType waitingType)
        {
            // Only Connecting gets text; None shows an empty label. The text is read once here, so
            // a later language change does not relabel an open spinner.
            _spinnerView.Show(waitingType == WaitingType.Connecting ? LangResources.Common.Connecting : string.Empty);
        }

        public void Close()
        {
            _spinnerView.Hide();
        }
    }
}
