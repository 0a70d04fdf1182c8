// Stand-in for the Android platform's utilities (Android.Util): attribute sets, metrics, logging.
using System;

namespace Android.Util
{
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        int GetAttributeNameResource(int index);
        string GetAttributeValue(string namespaceUri, string name);
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2f;
        public float ScaledDensity { get; set; } = 2f;
        public int DensityDpi { get; set; } = 320;
        public int WidthPixels { get; set; } = 720;
        public int HeightPixels { get; set; } = 1280;
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            _ => value
        };
    }

    public static class Log
    {
        /// <summary>
        /// Returns 0, unlike Android's Log, which returns the number of bytes written.
        /// </summary>
        static int Write(string level, string tag, string msg)
        {
            System.Diagnostics.Debug.WriteLine($"{level}/{tag}: {msg}");
            return 0;
        }

        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
    }
}
