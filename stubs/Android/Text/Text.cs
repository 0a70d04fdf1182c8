// Stand-in for the Android platform's styled text and cursors (Android.Text, Android.Text.Style,
// Android.Text.Format, Android.Database, Android.Nfc): spans are recorded with their ranges; the NFC reader hands on the tags the device brings.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum SpanTypes
    {
        ExclusiveExclusive = 33
    }

    public abstract class SpannedBase : Java.Lang.Object, ISpanned
    {
        protected SpannedBase(string text) { Value = text ?? string.Empty; }

        internal string Value { get; set; }
        public List<(Java.Lang.Object Span, int Start, int End, SpanTypes Flags)> Spans { get; } = new List<(Java.Lang.Object, int, int, SpanTypes)>();

        public int Length() => Value.Length;
        /// <summary>
        /// Appends without range checks, so the same span can be listed twice; Android moves a span
        /// already attached and throws on a range outside the text.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => Spans.Add((what, start, end, flags));
        public override string ToString() => Value;
    }

    public class SpannableString : SpannedBase
    {
        public SpannableString(string source) : base(source)
        {
        }
    }

    public class SpannableStringBuilder : SpannedBase
    {
        public SpannableStringBuilder(string text) : base(text)
        {
        }
    }

    public class TextPaint : Paint
    {
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
    }

    public abstract class MetricAffectingSpan : CharacterStyle
    {
        public abstract void UpdateDrawState(TextPaint tp);
        public abstract void UpdateMeasureState(TextPaint textPaint);
    }

    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(Color color) { ForegroundColor = color; }
        public Color ForegroundColor { get; }
    }

    public class StyleSpan : CharacterStyle
    {
        public StyleSpan(TypefaceStyle style) { Style = style; }
        public TypefaceStyle Style { get; }
    }

    public class UnderlineSpan : CharacterStyle
    {
    }

    public abstract class ReplacementSpan : MetricAffectingSpan
    {
        public abstract int GetSize(Paint paint, ICharSequence text, int start, int end, Paint.FontMetricsInt fm);
        public abstract void Draw(Canvas canvas, ICharSequence text, int start, int end, float x, int top, int y, int bottom, Paint paint);
        public override void UpdateDrawState(TextPaint tp)
        {
        }

        public override void UpdateMeasureState(TextPaint textPaint)
        {
        }
    }

    public class ImageSpan : ReplacementSpan
    {
        public ImageSpan(Drawable drawable) { Drawable = drawable; }

        public Drawable Drawable { get; }

        /// <summary>
        /// fm is left untouched and Draw paints nothing, unlike Android, which sets the metrics
        /// from the drawable's height and draws it.
        /// </summary>
        public override int GetSize(Paint paint, ICharSequence text, int start, int end, Paint.FontMetricsInt fm) => Drawable.Bounds.Right;

        public override void Draw(Canvas canvas, ICharSequence text, int start, int end, float x, int top, int y, int bottom, Paint paint)
        {
        }
    }
}

namespace Android.Text.Format
{
    public static class DateFormat
    {
        public static bool Is24HourFormat(Context context) => !System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("t");
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        int Count { get; }
        string GetString(int columnIndex);
        bool MoveToPosition(int position);
    }

    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] _columns;
        readonly List<object[]> _rows = new List<object[]>();
        int _position = -1;

        public MatrixCursor(string[] columnNames) { _columns = columnNames; }

        public int Count => _rows.Count;
        public string GetString(int columnIndex) => _rows[_position][columnIndex]?.ToString();

        public bool MoveToPosition(int position)
        {
            _position = Math.Max(-1, Math.Min(position, _rows.Count));
            return position >= 0 && position < _rows.Count;
        }

        public void AddRow(Java.Lang.Object[] columnValues) => _rows.Add((object[])columnValues.Clone());
    }
}

namespace Android.Nfc
{
    // The phone's NFC reader, switched on. The activity whose foreground dispatch is on gets the tags brought into range.
    public class NfcAdapter : Java.Lang.Object
    {
        public const string ActionNdefDiscovered = "android.nfc.action.NDEF_DISCOVERED";
        public const string ExtraTag = "android.nfc.extra.TAG";
        public const string ExtraNdefMessages = "android.nfc.extra.NDEF_MESSAGES";

        static readonly NfcAdapter Default = new NfcAdapter();
        App.PendingIntent _dispatch;

        NfcAdapter() { }

        /// <summary>
        /// Always on and always present, unlike Android, where the adapter is null on devices
        /// without NFC and can be switched off.
        /// </summary>
        public bool IsEnabled => true;

        public static NfcAdapter GetDefaultAdapter(Context context) => Default;

        public void EnableForegroundDispatch(App.Activity activity, App.PendingIntent intent, IntentFilter[] filters, string[][] techLists)
        {
            _dispatch = intent;
        }

        public void DisableForegroundDispatch(App.Activity activity)
        {
            _dispatch = null;
        }

        // For the device: a tag whose NDEF message is one text record comes into range. As Android's tag dispatch does, the
        // foreground dispatch's pending intent is sent with the tag and its message; false when no activity reads tags.
        public static bool TagInRange(string text)
        {
            var pending = Default._dispatch;
            if (pending == null)
                return false;
            // A text record's payload: the status byte (UTF-8, a language code of 2 letters), the language code, the text.
            var payload = new List<byte> { 2 };
            payload.AddRange(System.Text.Encoding.UTF8.GetBytes("en" + text));
            var record = new NdefRecord(NdefRecord.TnfWellKnown, new[] { (byte)'T' }, new byte[0], payload.ToArray());
            var intent = new Intent { Component = pending.Intent.Component, Flags = pending.Intent.Flags, Action = ActionNdefDiscovered, Type = "text/plain" };
            intent.PutExtra(ExtraTag, new Tag());
            intent.Extras.Put(ExtraNdefMessages, new OS.IParcelable[] { new NdefMessage(new[] { record }) });
            App.Application.Host.StartActivity(pending.Context, intent);
            return true;
        }
    }

    public sealed class Tag : Java.Lang.Object, OS.IParcelable
    {
        internal Tag() { }
    }

    public class NdefMessage : Java.Lang.Object, OS.IParcelable
    {
        readonly NdefRecord[] _records;
        public NdefMessage(NdefRecord[] records) { _records = records; }
        public NdefRecord[] GetRecords() => _records;
    }

    public class NdefRecord : Java.Lang.Object
    {
        public const short TnfWellKnown = 1;
        readonly byte[] _payload;

        public NdefRecord(short tnf, byte[] type, byte[] id, byte[] payload)
        {
            Tnf = tnf;
            _payload = payload;
        }

        public short Tnf { get; }
        public byte[] GetPayload() => _payload;
    }
}

namespace Android.Hardware
{
    // Only imported by the app (no members used): the namespace has to exist.
    internal static class NamespaceAnchor
    {
    }
}

namespace Android.Hardware.Camera2
{
    internal static class NamespaceAnchor
    {
    }
}
