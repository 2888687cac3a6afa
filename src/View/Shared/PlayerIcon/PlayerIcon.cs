/*
 * Wraps a player icon prefab. Uniject fills the fields from the paths in the Specify attributes,
 * and the constructor routes clicks to the Clicked event. Callers then set the name, texture, tint
 * and animation state.
 */
using System;
using UnityEngine;
using Uniject;

namespace Planet.View.Shared.PlayerIcon
{
    public class PlayerIcon : TestableComponent
    {
        [Specify("")]
        private BoxCollider _collider;

        [Specify("Texture")]
        private UITexture _texture;

        [Specify("Texture")]
        private Animation _animation;

        [Specify("Name")]
        private UILabel _name;

        public PlayerIcon(TestableGameObject obj)
            : base(obj)
        {
            // The fields are already used here, so they are injected before the constructor body
            // runs. The animation stays off until SetAnimationState(true).
            _animation.enabled = false;
            UIEventListener.Get(_collider.gameObject).onClick += delegate(GameObject go)
            {
                if (Clicked != null)
                    Clicked();
            };
        }

        public event Action Clicked;

        public bool ColliderEnabled
        {
            set { _collider.enabled = value; }
        }

        public void SetColor(Color color)
        {
            _texture.color = color;
        }

        public void SetAnimationState(bool state)
        {
            _animation.enabled = state;
        }

        public void Initialize(string name, Texture2D texture, Vector2 offset)
        {
            _name.text = name;
            _texture.mainTexture = texture;
            // The offset moves only the texture, not the name label.
            _texture.transform.localPosition = offset;
        }
    }
}
