/*
 * Options row that shows a player skin through a PlayerIcon child, which is created if the prefab
 * lacks it. Clicks on the row and clicks on the icon both raise the same Clicked event. Disabling
 * greys the icon and turns off its collider.
 */
using Planet.Tools;
using UnityEngine;
using Uniject;
using Uniject.Impl;
using Planet.View.Shared.PlayerIcon;

namespace Planet.View.MainMenu.Options.OptionsItem
{
    internal class SkinOptionsItem : ClickableOptionsItem
    {
        [Specify("Value", CreateIfMissing = true)]
        private PlayerIcon _value;

        public SkinOptionsItem(TestableGameObject obj)
            : base(obj)
        {
            // Icon clicks go through OnClicked, so subscribers cannot tell them apart from row
            // clicks.
            _value.Clicked += ValueOnClicked;
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                _value.SetColor(value ? Color.white : Color.gray);
                _value.ColliderEnabled = value;
            }
        }

        private void ValueOnClicked()
        {
            OnClicked();
        }

        public void EnableAnimation()
        {
            _value.SetAnimationState(true);
        }

        public override void SetValue(object value)
        {
            // Expects a string paired with a nested pair of a Texture2D and a Vector2. Any other
            // object throws InvalidCastException.
            var skin = (Couple<string, Couple<Texture2D, Vector2>>)value;
            var pair = skin.Second;
            _value.Initialize(skin.First, pair.First, pair.Second);
        }

    }
}
