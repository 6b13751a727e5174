/*
 * Slider element driven by a SliderUiElement. It sets the range and whole-number mode, keeps an
 * input field and the slider in sync in both directions, and forwards value changes to the
 * element's OnValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    public class SliderComponent : ElementComponent
    {
        public System.Action<float> OnUpdate;
        private SliderUiElement _sliderUiElement;
        public Slider Slider;
        public Text MinValueCaption;
        public Text MaxValueCaption;
        public InputField Inputfield;


        void Start()
        {
            Init();

            Inputfield.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            Inputfield.contentType = InputField.ContentType.DecimalNumber;
        }

        public override void Init()
        {
            _sliderUiElement = UiElement as SliderUiElement;
            if (_sliderUiElement == null)
            {
                return;
            }

            base.Init();

            // Fresh events drop earlier listeners so Init can run again without duplicate
            // handlers.
            Inputfield.onEndEdit = new InputField.SubmitEvent();
            Slider.onValueChanged = new Slider.SliderEvent();

            Slider.minValue = _sliderUiElement.MinValue;
            Slider.maxValue = _sliderUiElement.MaxValue;
            Slider.wholeNumbers = _sliderUiElement.IntValuesOnly;

            MinValueCaption.text = _sliderUiElement.MinValue.ToString("F");
            MaxValueCaption.text = _sliderUiElement.MaxValue.ToString("F");

            Inputfield.onEndEdit.AddListener((string val) =>
            {
                try
                {
                    // Typed text is converted through decimal. Text that is not a number restores
                    // the field from the current slider value instead. The Slider keeps
                    // out-of-range values within its min and max.
                    Slider.value = (float)System.Convert.ToDecimal(val);
                }
                catch (System.FormatException)
                {
                    Inputfield.text = Slider.value.ToString("F");
                }
            });

            Slider.onValueChanged.AddListener((float val) =>
            {
                // Slider changes rewrite the field with the "F" format, which keeps it matching
                // the min and max captions.
                Inputfield.text = val.ToString("F");
            });

            if (_sliderUiElement.OnValueChanged != null)
            {
                Slider.onValueChanged.AddListener(_sliderUiElement.OnValueChanged.Invoke);
            }

            // Set last so the listeners above update the field and notify OnValueChanged, provided
            // the value differs from the slider's current one.
            Slider.value = _sliderUiElement.Value;
        }

        public override Selectable MainSelectable => Slider;
    }
}
