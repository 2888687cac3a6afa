/*
 * Clickable options row whose value label shows either a string or a localized yes/no for a bool.
 * The label is tinted along with the row when it is enabled or disabled.
 */
using System;
using Planet.Enums;
using Uniject;
using Uniject.Impl;

namespace Planet.View.MainMenu.Options.OptionsItem
{
    internal class ValueOptionsItem : ClickableOptionsItem
    {
        [Specify("Value")]
        private UILabel _value;

        public ValueOptionsItem(TestableGameObject obj)
            : base(obj)
        {
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                _value.color = value ? EnabledColor : DisabledColor;
            }
        }

        public override void SetValue(object value)
        {
            // Checks the component's lowercase enabled flag, which is separate from the Enabled
            // property above, and returns without updating when it is false.
            if (!enabled)
                return;

            // Any type other than string or bool, including null, throws ArgumentException.
            if (value is string)
                _value.text = value.ToString();
            else if (value is bool)
                _value.text = (bool)value ? LangResources.Common.Yes : LangResources.Common.No;
            else
                throw new ArgumentException("Invalid type of parameter");
        }
    }
}
