/*
 * Edits a string. Each Text change updates DisplayValue and enables save while the text differs
 * from the starting value. Save reports the current text through the callback from SetValue, and
 * cancel reports the starting text.
 */
using System;

namespace ObroMex.Core.ViewModels.Properties
{
    public class PropertyTextWrapper : PropertyWrapperBase
    {
        public int? MaxLength { get; set; }
        public override PropertyWrapperType PropertyType
        {
            get { return PropertyWrapperType.Text; }
        }

        #region vars
        string _originalValue;
        Action<string> _setValue;
        string _text;
        #endregion

        #region properties
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // Too-long input is dropped; the change is still raised so the view shows the kept
                // text again. A null value is kept as is.
                if (MaxLength == null || value == null || value.Length <= MaxLength)
                {
                    _text = value;
                }
                RaisePropertyChanged("Text");
                DisplayValue = _text;
                ValidSaveButton();
            }
        }
        #endregion

        #region methods

        public void SetValue(string value, Action<string> setValue)
        {
            _setValue = setValue;
            _originalValue = value;
            // Setting Text after storing the start normally turns save off. A start longer than
            // MaxLength is not applied, so the old text stays and save turns on.
            Text = _originalValue;
        }

        /// <summary>
        /// Resets the baseline without replacing the callback.
        /// </summary>
        public void UpdateOrignal(string value)
        {
            _originalValue = value;
            Text = value;
            // DisplayValue takes the value even when Text rejected it for length.
            DisplayValue = value;
        }
        public override void Dispose()
        {
            base.Dispose();
            _setValue = null;
        }
        protected override void OnSaveCommand()
        {
            _setValue?.Invoke(Text);
            base.OnSaveCommand();
        }

        protected override void ValidSaveButton()
        {
            // Strings are compared ordinally, so null and empty count as different.
            IsSaveEnabled = _originalValue != _text;
        }
        protected override void OnCancelCommand()
        {
            // Restoring the start turns save off again before the callback reports it.
            Text = _originalValue;
            _setValue?.Invoke(_originalValue);
            base.OnCancelCommand();
        }
        #endregion

    }
}
