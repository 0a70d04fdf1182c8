// Stand-in for the Android JNI layer (Android.Runtime, Java.Interop): an in-process handle table whose
// "Java objects" are managed objects. Java-side classes are played by handlers registered in
// JNIEnv.JavaClasses under their JNI name ("pkg/Class"); a handler gets the member ("name.(sig)ret",
// "<init>.(sig)V" for constructors), the Java-side instance (null for static calls) and the decoded
// arguments (references as the managed objects they name, ints as int) and returns the result object.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Java.Interop;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public delegate object JavaMethod(string member, object self, object[] args);

    public static class JNIEnv
    {
        static readonly object _lock = new object();
        static readonly Dictionary<IntPtr, object> _refs = new Dictionary<IntPtr, object>();
        static readonly Dictionary<object, Java.Lang.Object> _peers = new Dictionary<object, Java.Lang.Object>(ReferenceEqualityComparer.Instance);
        static long _next = 0x10000;

        public static readonly Dictionary<string, JavaMethod> JavaClasses = new Dictionary<string, JavaMethod>();

        internal static IntPtr NewRef(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            lock (_lock)
            {
                var h = new IntPtr(_next += 8);
                _refs[h] = value;
                return h;
            }
        }

        internal static IntPtr NewPeer(Java.Lang.Object peer)
        {
            var h = NewRef(peer);
            lock (_lock)
                _peers.TryAdd(peer, peer);
            return h;
        }

        internal static void Bind(IntPtr handle, Java.Lang.Object peer)
        {
            lock (_lock)
            {
                if (!_refs.TryGetValue(handle, out var target))
                    _refs[handle] = target = peer;
                _peers[target] = peer;
            }
        }

        internal static void Release(IntPtr handle, Java.Lang.Object peer)
        {
            lock (_lock)
            {
                if (_refs.TryGetValue(handle, out var target) && _peers.TryGetValue(target, out var p) && p == peer)
                    _peers.Remove(target);
                _refs.Remove(handle);
            }
        }

        internal static object Resolve(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (_lock)
                return _refs.TryGetValue(handle, out var value) ? value : throw new ArgumentException("Invalid JNI handle " + handle);
        }

        internal static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class
        {
            var target = Resolve(handle);
            if (target == null)
                return null;
            Java.Lang.Object peer;
            lock (_lock)
                _peers.TryGetValue(target, out peer);
            if (peer == null && target is string s && typeof(T).IsAssignableFrom(typeof(Java.Lang.String)))
                peer = new Java.Lang.String(s);
            if (peer != null)
            {
                if (transfer != JniHandleOwnership.DoNotTransfer && peer.Handle != handle)
                    DeleteLocalRef(handle);
                return peer as T ?? throw new InvalidCastException($"{peer.GetType()} is not {typeof(T)}");
            }
            if (target is T t)
                return t;
            var ctor = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null)
                ?? throw new InvalidCastException($"No peer constructor on {typeof(T)}");
            return (T)ctor.Invoke(new object[] { handle, transfer });
        }

        public static IntPtr NewString(string text) => NewRef(text);

        public static void DeleteLocalRef(IntPtr handle)
        {
            lock (_lock)
                _refs.Remove(handle);
        }

        public static IntPtr ToLocalJniHandle(Java.Lang.Object value) => value == null ? IntPtr.Zero : NewRef(Resolve(value.Handle));

        /// <summary>
        /// A class with no registered handler still yields a plain object for a constructor here,
        /// whereas JNI fails to find the class.
        /// </summary>
        internal static unsafe object Call(string className, string member, object self, JniArgumentValue* args)
        {
            if (!JavaClasses.TryGetValue(className, out var handler))
            {
                if (member.StartsWith("<init>.", StringComparison.Ordinal))
                    return new object();
                throw new InvalidOperationException($"Java class {className} is not loaded ({member})");
            }
            var sig = member.Substring(member.IndexOf('(') + 1);
            var values = new List<object>();
            for (int i = 0, n = 0; sig[i] != ')'; i++, n++)
            {
                var start = i;
                while (sig[i] == '[')
                    i++;
                if (sig[i] == 'L')
                    i = sig.IndexOf(';', i);
                // Only int, boolean, reference and array arguments are decoded here; other JNI
                // types such as long or double throw, though JNI passes them all.
                if (sig[start] == 'I')
                    values.Add(args[n].i);
                else if (sig[start] == 'Z')
                    values.Add(args[n].i != 0);
                else if (sig[start] == 'L' || sig[start] == '[')
                    values.Add(Resolve(args[n].l));
                else
                    throw new NotSupportedException("JNI argument type " + sig[start]);
            }
            return handler(member, self, values.ToArray());
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) : this(name) { Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate unwrapped, unlike Xamarin.Android, which wraps it to route managed
        /// exceptions.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }
}

namespace Java.Interop
{
    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [FieldOffset(0)] internal int i;
        [FieldOffset(0)] internal IntPtr l;

        public JniArgumentValue(int value)
        {
            this = default;
            i = value;
        }

        public JniArgumentValue(IntPtr value)
        {
            this = default;
            l = value;
        }
    }

    public readonly struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
    }

    public sealed class JniType
    {
        internal JniType(string name)
        {
            Name = name;
            PeerReference = new JniObjectReference(Android.Runtime.JNIEnv.NewRef(this));
        }

        public string Name { get; }
        public JniObjectReference PeerReference { get; }
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerType = new JniType(jniPeerTypeName);
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
        }

        public JniType JniPeerType { get; }
        public Type ManagedPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }

        public sealed class JniInstanceMethods
        {
            readonly JniPeerMembers _members;
            internal JniInstanceMethods(JniPeerMembers members) { _members = members; }

            public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) =>
                new JniObjectReference(Android.Runtime.JNIEnv.NewRef(Android.Runtime.JNIEnv.Call(_members.JniPeerType.Name, "<init>." + constructorSignature, null, parameters)));

            /// <summary>
            /// Empty here because the constructor handler already ran in StartCreateInstance;
            /// Java.Interop allocates there and runs the constructor here.
            /// </summary>
            public unsafe void FinishCreateInstance(string constructorSignature, Java.Lang.Object self, JniArgumentValue* parameters)
            {
            }

            public unsafe JniObjectReference InvokeVirtualObjectMethod(string encodedMember, Java.Lang.Object self, JniArgumentValue* parameters) =>
                new JniObjectReference(Android.Runtime.JNIEnv.NewRef(Android.Runtime.JNIEnv.Call(_members.JniPeerType.Name, encodedMember, Android.Runtime.JNIEnv.Resolve(self.Handle), parameters)));
        }

        public sealed class JniStaticMethods
        {
            readonly JniPeerMembers _members;
            internal JniStaticMethods(JniPeerMembers members) { _members = members; }

            public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) =>
                new JniObjectReference(Android.Runtime.JNIEnv.NewRef(Android.Runtime.JNIEnv.Call(_members.JniPeerType.Name, encodedMember, null, parameters)));
        }
    }
}
