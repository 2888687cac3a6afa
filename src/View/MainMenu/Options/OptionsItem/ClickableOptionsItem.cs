/*
 * Adds click handling to an options row. A BoxCollider on the item receives NGUI clicks, which
 * pass through OnClicked to the Clicked event. Subclasses call OnClicked to report clicks that
 * come from their own widgets.
 */
using System;
using UnityEngine;
using Uniject;
using Uniject.Impl;

namespace Planet.View.MainMenu.Options.OptionsItem
{
    public abstract class ClickableOptionsItem : BaseOptionsItem
    {
        [Specify("")]
        private BoxCollider _collider;

        protected ClickableOptionsItem(TestableGameObject obj)
            : base(obj)
        {
            UIEventListener.Get(_collider.gameObject).onClick += delegate(GameObject go)
            {
                ItemOnClick();
            };
        }

        public event Action Clicked;

        public override string Name
        {
            get { return base.Name; }
            set
            {
                base.Name = value;
                // Resizes the hit area to the new text. Width is the printed label width plus the
                // icon width, and height is the icon height. For example, a 120-wide label with a
                // 40x40 icon gives a 160x40 box centred at (80, -20), so it reaches right and down
                // from the item's origin.
                _collider.size = new Vector2(Label.printedSize.x + Icon.width, Icon.height);
                _collider.center = new Vector3(_collider.size.x * 0.5f, _collider.size.y * -0.5f);
            }
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // Turning off the collider means a disabled row receives no clicks.
                _collider.enabled = value;
                base.Enabled = value;
            }
        }

        private void ItemOnClick()
        {
            OnClicked();
        }

        protected virtual void OnClicked()
        {
            if (Clicked != null)
                Clicked();
        }
    }
}
