// Stand-in for the Java peer base of the Android platform (Java.Lang): managed objects play the Java side.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IDisposable, IJavaObject
    {
        IntPtr _handle;
        bool _lazyPeer;

        // The Java peer of a managed-created object is made when its handle is first needed.
        public Object()
        {
            _lazyPeer = true;
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
                SetHandle(handle, transfer);
        }

        public IntPtr Handle
        {
            get
            {
                if (_lazyPeer)
                {
                    _lazyPeer = false;
                    _handle = JNIEnv.NewPeer(this);
                }
                return _handle;
            }
        }
        public Class Class => new Class(GetType());
        public virtual Java.Interop.JniPeerMembers JniPeerMembers => null;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => GetType();

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            _lazyPeer = false;
            _handle = value;
            JNIEnv.Bind(value, this);
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class => JNIEnv.GetObject<T>(handle, transfer);
        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class => JNIEnv.GetObject<T>(handle, transfer);

        public static implicit operator Object(int value) => new Boxed(value);
        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            _lazyPeer = false;
            if (_handle != IntPtr.Zero)
                JNIEnv.Release(_handle, this);
            _handle = IntPtr.Zero;
        }

        internal static Object Wrap(object value) => value == null ? null : value as Object ?? (value is string s ? new String(s) : new Boxed(value));

        sealed class Boxed : Object
        {
            readonly object _value;
            public Boxed(object value) { _value = value; }
            public override bool Equals(object obj) => obj is Boxed b ? Equals(_value, b._value) : Equals(_value, obj);
            public override int GetHashCode() => _value.GetHashCode();
            public override string ToString() => _value.ToString();
        }
    }

    // Java reflection over the managed peers: a method is found by its [Register] Java name, else by its .NET name.
    public sealed class Class : Object
    {
        readonly Type _type;

        internal Class(Type type) { _type = type; }

        public string Name => _type.FullName;

        public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            var count = parameterTypes?.Length ?? 0;
            for (var t = _type; t != null; t = t.BaseType)
            {
                var methods = t.GetMethods(all | System.Reflection.BindingFlags.DeclaredOnly);
                var found = Array.Find(methods, m => m.GetParameters().Length == count && (m.GetCustomAttributes(typeof(RegisterAttribute), false) is RegisterAttribute[] r && r.Length > 0 && r[0].Name == name))
                    ?? Array.Find(methods, m => m.GetParameters().Length == count && string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
                if (found != null)
                    return new Reflect.Method(found);
            }
            throw new MissingMethodException(_type.FullName, name);
        }
    }

    public interface ICharSequence
    {
        int Length();
        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string _value;
        public String(string value) { _value = value ?? string.Empty; }
        public int Length() => _value.Length;
        public override string ToString() => _value;
        public override bool Equals(object obj) => obj is String s && s._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    public interface IRunnable
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        readonly Action _handler;
        public Runnable(Action handler) { _handler = handler; }
        public virtual void Run() => _handler?.Invoke();
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        readonly System.Reflection.MethodInfo _method;

        internal Method(System.Reflection.MethodInfo method) { _method = method; }

        public string Name => _method.Name;

        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args) =>
            Java.Lang.Object.Wrap(_method.Invoke(_method.IsStatic ? null : receiver, args));
    }
}
