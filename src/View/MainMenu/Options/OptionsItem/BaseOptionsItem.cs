/*
 * Abstract base for one row of the options screen: an icon sprite and a child Label, with an
 * Enabled flag that tints both white or mid grey. Subclasses implement SetValue to show their own
 * value type and override Enabled to cover their extra widgets.
 */
using UnityEngine;
using Uniject;
using Uniject.Impl;

namespace Planet.View.MainMenu.Options.OptionsItem
{
    public abstract class BaseOptionsItem : TestableComponent
    {
        protected readonly Color DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1);
        protected readonly Color EnabledColor = new Color(1f, 1f, 1f, 1f);

        private bool _enabled;

        [Specify("")]
        private UISprite _icon;

        [Specify("Label")]
        private UILabel _label;

        protected BaseOptionsItem(TestableGameObject obj)
            : base(obj)
        {
        }

        public virtual bool Enabled
        {
            get { return _enabled; }
            // The setter stores the flag and recolours the icon and label. Subclasses add their
            // own collider and widget changes on top of this.
            set
            {
                _enabled = value;
                var color = value ? EnabledColor : DisabledColor;
                Icon.color = color;
                Label.color = color;
            }
        }

        public UISprite Icon
        {
            get { return _icon; }
        }

        protected UILabel Label
        {
            get { return _label; }
        }

        /// <summary>
        /// Name reads and writes the label text directly, so it is empty until first set.
        /// </summary>
        public virtual string Name
        {
            get { return Label.text; }
            set { Label.text = value; }
        }

        /// <summary>
        /// Each subclass casts the object to the type it expects, so a wrong type fails inside that
        /// subclass.
        /// </summary>
        public abstract void SetValue(object value);
    }
}
