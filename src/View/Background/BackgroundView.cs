/*
 * Wraps the main menu background prefab and drives a colour tween on a white overlay sprite,
 * fading it between fully transparent and a chosen alpha. SetFadeSpriteState picks the direction
 * by swapping the tween's from and to colours, then restarts the tween.
 */
using Planet.Tools.NGUIExtensions;
using UnityEngine;
using Uniject;
using Uniject.Impl;

namespace Planet.View.Background
{
    public class BackgroundView: ViewBase, IBackgroundView
    {

        [Specify("FadingSprite")]
        private TweenColor _fadingSprite;
        private readonly Color _fadeFrom = new Color(1.0f,1.0f,1.0f,0f);
        private Color _fadeTo = new Color(1.0f, 1.0f, 1.0f, 0.4f);

        public BackgroundView([Resource("Prefabs/View/MainMenu/Background", ScenePath = "UI Root/MainMenu")] TestableGameObject obj)
            : base(obj)
        {
            // The view starts with a fade-out from alpha 0.4 to 0.
            SetFadeSpriteState(false, 0.4f);

        }

        public void SetFadeSpriteState(bool state, float alpha = 0.4f)
        {

            // Only the alpha changes, so the target stays white. A call without an alpha argument
            // sets it back to 0.4.
            _fadeTo.a = alpha;

            if (state)
            {
                _fadingSprite.to = _fadeTo;
                _fadingSprite.from = _fadeFrom;
            }
            else
            {
                _fadingSprite.to = _fadeFrom;
                _fadingSprite.from = _fadeTo;
            }


            // Rewinding before Play makes each call start from the new from colour, even if an
            // earlier fade is still running.
            _fadingSprite.ResetToBeginning();

            _fadingSprite.Play(true);
        }

       
    }
}
