// Stand-in for the Android platform's text widgets (Android.Widget): text, hint, checked state and their
// events are held and raised; nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public class TextView : View
    {
        ICharSequence _text = new Java.Lang.String(string.Empty);
        Drawable[] _compound = new Drawable[4];

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Text
        {
            get => _text.ToString();
            set => TextFormatted = new Java.Lang.String(value);
        }

        public ICharSequence TextFormatted
        {
            get => _text;
            // Input filters are not applied to text set here, unlike Android, which filters text
            // passed to setText.
            set
            {
                value ??= new Java.Lang.String(string.Empty);
                var before = _text;
                _text = value;
                OnTextChanged(value, 0, before.Length(), value.Length());
                TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, before.Length(), value.Length()));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(value));
            }
        }

        public string Hint { get; set; }
        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;
        public float TextSize { get; set; } = 14;
        public Color CurrentTextColor { get; private set; } = Color.Black;
        public Typeface Typeface { get; set; }
        public InputTypes InputType { get; set; } = InputTypes.ClassText;
        public ImeAction ImeOptions { get; set; }
        public bool IsSingleLine { get; private set; }
        public bool IsAllCaps { get; private set; }
        /// <summary>
        /// Lines are counted by newline and wrapping is ignored. Android gives 0 until the view has
        /// been laid out.
        /// </summary>
        public int LineCount => Layout.LineCount;
        public Layout Layout => new Layout(Text);
        public IInputFilter[] Filters { get; private set; } = new IInputFilter[0];

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public bool OnEditorAction(ImeAction actionCode)
        {
            var args = new EditorActionEventArgs(EditorAction != null, actionCode, null);
            EditorAction?.Invoke(this, args);
            return args.Handled;
        }

        public void SetTextColor(Color color) => CurrentTextColor = color;
        public void SetTypeface(Typeface tf) => Typeface = tf;
        public virtual void SetTypeface(Typeface tf, [GeneratedEnum] TypefaceStyle style) => Typeface = tf == null ? Typeface.DefaultFromStyle(style) : Typeface.Create(tf, style);
        public void SetSingleLine() => IsSingleLine = true;
        public void SetSingleLine(bool singleLine) => IsSingleLine = singleLine;
        public void SetAllCaps(bool allCaps) => IsAllCaps = allCaps;
        /// <summary>
        /// This replaces the layout parameters. Android's setHeight instead fixes the text view's
        /// minimum and maximum height and leaves the layout parameters as they are.
        /// </summary>
        public void SetHeight(int pixels) => LayoutParameters = new ViewGroup.LayoutParams(LayoutParameters?.Width ?? ViewGroup.LayoutParams.WrapContent, pixels);
        /// <summary>
        /// Null becomes an empty array here; Android throws on null.
        /// </summary>
        public void SetFilters(IInputFilter[] filters) => Filters = filters ?? new IInputFilter[0];

        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) =>
            _compound = Array.ConvertAll(new[] { left, top, right, bottom }, id => Drawable.FromResource(id));

        public Drawable[] GetCompoundDrawables() => (Drawable[])_compound.Clone();

        protected virtual void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = FocusableInTouchMode = Clickable = true;
        }

        public EditText(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
        {
        }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual bool OnKeyPreIme([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context)
        {
            // The popup counts as showing whenever an adapter is set and the threshold is reached,
            // even if no suggestion matches. Android shows it only when filtering yields results.
            TextChanged += (s, e) => IsPopupShowing = Adapter != null && (Text?.Length ?? 0) >= Threshold;
        }

        public AutoCompleteTextView(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IListAdapter Adapter { get; set; }
        public int Threshold { get; set; } = 2;
        public bool IsPopupShowing { get; private set; }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        public void ShowDropDown() => IsPopupShowing = true;

        // As on the phone: the chosen suggestion's text replaces the typed text, the click is reported, the list closes.
        public void PerformCompletion(int position)
        {
            // The replaced text starts no filtering (the phone's completion is blocked meanwhile).
            IsCompletionBlocked = true;
            ReplaceText(new Java.Lang.String(Adapter?.GetItem(position)?.ToString() ?? string.Empty));
            IsCompletionBlocked = false;
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, null, position, Adapter?.GetItemId(position) ?? position));
            IsPopupShowing = false;
        }

        protected virtual void ReplaceText(ICharSequence text) => TextFormatted = text;

        protected bool IsCompletionBlocked { get; private set; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = Focusable = true;
        }

        public Button(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
        {
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public abstract class CompoundButton : Button
    {
        bool _checked;

        protected CompoundButton(Context context) : base(context)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }
    }

    public class CheckedTextView : TextView
    {
        public CheckedTextView(Context context) : base(context)
        {
        }

        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CheckedTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CheckedTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual bool Checked { get; set; }
        public virtual void Toggle() => Checked = !Checked;
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        NumberFlagDecimal = 0x2000,
        TextVariationPassword = 0x80
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(ICharSequence text, int start, int beforeCount, int afterCount)
        {
            Text = text?.ToString() ?? string.Empty;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(ICharSequence editable) { Editable = editable; }
        public ICharSequence Editable { get; }
    }

    public interface IInputFilter
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public interface ISpanned : ICharSequence
    {
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var keep = Max - (dest.Length() - (dend - dstart));
            if (keep >= end - start)
                return null;
            // A cut inside a surrogate pair is not avoided here. Android's LengthFilter moves the
            // cut before the pair.
            return new Java.Lang.String(keep <= 0 ? string.Empty : source.ToString().Substring(start, keep));
        }
    }

    public class Layout : Java.Lang.Object
    {
        readonly string _text;
        internal Layout(string text) { _text = text ?? string.Empty; }
        public int LineCount => _text.Split('\n').Length;
    }
}
