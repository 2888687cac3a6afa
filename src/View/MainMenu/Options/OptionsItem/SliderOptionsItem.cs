/*
 * Options row with an NGUI slider. The slider's position is shown as a whole-number step label and
 * reported through Changed as the raw 0 to 1 float. Initialize must run before SetValue or any
 * slider movement, because the step size it computes is used to turn the value into the label.
 */
using System;
using UnityEngine;
using Uniject;
using Uniject.Impl;

namespace Planet.View.MainMenu.Options.OptionsItem
{
    internal class SliderOptionsItem : BaseOptionsItem
    {
        /// <summary>
        /// Number shown for the leftmost slider position.
        /// </summary>
        private int _firstElementValue = 1;

        /// <summary>
        /// Zero until Initialize sets it.
        /// </summary>
        private float _oneStepValue;

        [Specify("Value/Label")]
        private UILabel _sliderLabel;

        [Specify("Value")]
        private UISlider _value;

        [Specify("Value/Thumb")]
        private BoxCollider _thumbCollider;

        [Specify("Value")]
        private BoxCollider _sliderCollider;

        public SliderOptionsItem(TestableGameObject obj)
            : base(obj)
        {
            // The handler reads UIProgressBar.current, which is the slider that fired the change.
            EventDelegate.Add(_value.onChange, SliderOnChange);
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                _sliderCollider.enabled = value;
                _thumbCollider.enabled = value;
                var color = value ? EnabledColor : DisabledColor;
                _value.foregroundWidget.color = color;
                _value.thumb.GetComponent<UISprite>().color = color;
            }
        }

        public event Action<float> Changed;

        private void SliderOnChange()
        {
            var value = UIProgressBar.current.value;
            // Turns the 0 to 1 value back into a step number. With 5 steps the step size is 0.25,
            // so 0.75 / 0.25 + 1 = 4. The "#" format rounds to a whole number and prints an empty
            // string for 0.
            _sliderLabel.text = (value / _oneStepValue + _firstElementValue).ToString("#");
            OnChanged(value);
        }

        protected virtual void OnChanged(float value)
        {
            if (Changed != null)
                Changed(value);
        }

        public void Initialize(int numberOfSteps, int firstElementValue = 1)
        {
            _value.numberOfSteps = numberOfSteps;
            // Spacing between steps on the 0 to 1 range, e.g. 5 steps give 0.25. A numberOfSteps
            // of 1 divides by zero and gives infinity.
            _oneStepValue = 1f / (numberOfSteps - 1);
            _firstElementValue = firstElementValue;
        }

        public override void SetValue(object value)
        {
            var floatValue = Convert.ToSingle(value);
            _value.value = floatValue;
            // Writes the label directly, using the same formula as SliderOnChange.
            _sliderLabel.text = (floatValue / _oneStepValue + _firstElementValue).ToString("#");
        }
    }
}
