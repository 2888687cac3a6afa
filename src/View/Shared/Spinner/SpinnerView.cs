/*
 * Spinner overlay loaded from a prefab and hidden on creation, so it stays invisible until Show
 * sets its label and displays it.
 */
using Uniject;

namespace Planet.View.Shared.Spinner
{
    public class SpinnerView : ViewBase
    {
        [Specify("Label")]
        private UILabel _label;

        public SpinnerView([Resource("Prefabs/View/Shared/Spinner", ScenePath = "UI Root/Shared")] TestableGameObject obj)
            : base(obj)
        {
            Hide();
        }

        public void Show(string text)
        {
            _label.text = text;
            Show();
        }
    }
}
