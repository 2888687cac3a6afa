/*
 * Clickable options row for a texture pack. When its value is true it shows a selection sprite;
 * otherwise it shows the localized current-texture-pack caption.
 */
using Planet.Enums;
using Uniject;
using Uniject.Impl;

namespace Planet.View.MainMenu.Options.OptionsItem
{
    public class TextureOptionsItem : ClickableOptionsItem
    {
        [Specify("Value/Selection")]
        private UISprite _value;

        [Specify("Value")]
        private UILabel _label;

        public TextureOptionsItem(TestableGameObject obj)
            : base(obj)
        {

        }

        public override void SetValue(object value)
        {
            // The value must be a bool. True shows the selection and clears the caption; false
            // hides the selection and shows the caption.
            var status = (bool)value;
            _value.gameObject.SetActive(status);
            _label.text = status ? string.Empty : LangResources.Options.CurrentTexturePack;
        }
    }
}
