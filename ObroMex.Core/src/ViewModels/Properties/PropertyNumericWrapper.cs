/*
 * Edits a number through its text. Each accepted Text value is parsed into SelectedNumber, which
 * updates the display text and the save flag. Save reports the current number through the callback
 * from SetValue, and cancel reports the starting number. SetValue itself already invokes that
 * callback once with the starting value.
 */
using System;

namespace ObroMex.Core.ViewModels.Properties
{
    public class PropertyNumericWrapper : PropertyWrapperBase
    {
        public override PropertyWrapperType PropertyType
        {
            get { return PropertyWrapperType.Numeric; }
        }

        double _original;
        Action<double> _setValue;
        double _selectedNumber;
        string _text;

        public int? MaxLength { get; set; }

        public double SelectedNumber
        {
            get
            {
                return _selectedNumber;
            }
            set
            {
                SetProperty(ref _selectedNumber, value);
                DisplayValue = _selectedNumber.ToString();
                ValidSaveButton();
            }
        }
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // Text longer than MaxLength is ignored and the old text is kept. Text that does
                // not parse with the current culture empties the field and sets the number to 0,
                // so "abc" gives 0. The change is raised in every case so the view redraws the
                // kept text.
                if (MaxLength == null || value.Length <= MaxLength)
                {
                    double number;
                    if (double.TryParse(value, out number))
                    {
                        _text = value;
                        SelectedNumber = number;
                    }
                    else
                    {
                        _text = string.Empty;
                        SelectedNumber = 0;
                    }
                }

                RaisePropertyChanged("Text");
            }
        }

        public void SetValue(double value, Action<double> setValue)
        {
            _original = value;
            // Going through Text parses the printed start back into SelectedNumber, which also
            // sets the display text and the save flag.
            Text = value.ToString();
            _setValue = setValue;
            _setValue?.Invoke(_original);
        }

        protected override void OnSaveCommand()
        {
            _setValue?.Invoke(SelectedNumber);
            base.OnSaveCommand();
        }

        protected override void OnCancelCommand()
        {
            // Text is reparsed from the printed start, and the number is also set directly from
            // the stored start.
            Text = _original.ToString();
            SelectedNumber = _original;
            _setValue?.Invoke(_original);
            base.OnCancelCommand();
        }

        protected override void ValidSaveButton()
        {
            // The string forms are compared, so 2 and 2.0 count as equal because both print as
            // "2".
            IsSaveEnabled = _original.ToString() != SelectedNumber.ToString();
        }
    }
}
