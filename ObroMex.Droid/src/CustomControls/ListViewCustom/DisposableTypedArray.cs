using System;
using Android.Content.Res;

namespace ObroMex.Droid.CustomControls.ListViewCustom
{
    /// <summary>
    /// Holds a TypedArray for a using block; disposing recycles it, once.
    /// </summary>
    public class DisposableTypedArray : IDisposable
    {
        public DisposableTypedArray(TypedArray typedArray)
        {
            TypedArray = typedArray;
        }

        public TypedArray TypedArray { get; private set; }

        public void Dispose()
        {
            TypedArray?.Recycle();
            TypedArray = null;
        }
    }
}
