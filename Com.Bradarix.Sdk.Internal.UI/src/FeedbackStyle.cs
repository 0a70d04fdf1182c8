/*
 * A managed wrapper over a serializable Java style object that holds color resource IDs for the
 * feedback screen. Its three setters (app bar, input fields, screen) each take int resource IDs
 * and return a FeedbackStyle, so calls can be chained. Each setter works in two directions. A
 * managed call packs its ints into a JNI argument block and makes a virtual call into Java. A call
 * that begins in Java enters through a static n_ method, which finds the managed peer and calls
 * the virtual C# method, so a managed override takes effect. The Get…Handler methods supply those
 * entry points as delegates, built once and cached in static fields.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Content;
using Android.Runtime;
using Java.Interop;

namespace Com.Bradarix.Sdk.Internal.UI
{
    [global::Android.Runtime.Register ("com/bradarix/sdk/internal/ui/FeedbackStyle", DoNotGenerateAcw=true)]
    public class FeedbackStyle : global::Java.Lang.Object, global::Java.IO.ISerializable
    {
        /// <summary>
        /// One cached delegate per setter, shared by all instances. Each one stays null until its
        /// Get…Handler method is first called.
        /// </summary>
        static Delegate cb_setAppBarColors_IIII;
        static Delegate cb_setInputColors_III;
        static Delegate cb_setScreenColors_II;

        /// <summary>
        /// Static lookup of the Java class and its method IDs, shared by the constructor and all
        /// three setters.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/bradarix/sdk/internal/ui/FeedbackStyle", typeof (FeedbackStyle));

        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java FeedbackStyle, such as one
        /// returned by a setter.
        /// </summary>
        protected FeedbackStyle (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.bradarix.sdk.internal.ui']/class[@name='FeedbackStyle']/constructor[@name='FeedbackStyle' and count(parameter)=0]"
        [Register (".ctor", "()V", "")]
        public unsafe FeedbackStyle () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // If a handle is already set, a Java object already backs this instance, so a second
            // one is not created.
            if (Handle != IntPtr.Zero)
                return;

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [0];
                // StartCreateInstance creates the Java object, SetHandle takes ownership of its
                // local reference, and only after that does FinishCreateInstance run the "()V"
                // constructor against the bound peer.
                var __r = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("()V", this, __args);
            } finally {
            }
        }

        /// <summary>
        /// This method's name appears in the Register attribute of SetAppBarColors, so the runtime
        /// can fetch the native entry point for Java's setAppBarColors. The delegate is built on
        /// the first request and reused after that.
        /// </summary>
        static Delegate GetSetAppBarColors_IIIIHandler ()
        {
            if (cb_setAppBarColors_IIII == null)
                cb_setAppBarColors_IIII = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, int, int, IntPtr>) n_SetAppBarColors_IIII);
            return cb_setAppBarColors_IIII;
        }

        /// <summary>
        /// Java calls enter here. The peer is looked up with DoNotTransfer because Java still owns
        /// native__this. The virtual SetAppBarColors is then called, and its result is turned back
        /// into a local JNI handle for Java to receive.
        /// </summary>
        static IntPtr n_SetAppBarColors_IIII (IntPtr jnienv, IntPtr native__this, int backgroundColorResId, int titleColorResId, int closeButtonColorResId, int actionButtonColorResId)
        {
            global::Com.Bradarix.Sdk.Internal.UI.FeedbackStyle __this = global::Java.Lang.Object.GetObject<global::Com.Bradarix.Sdk.Internal.UI.FeedbackStyle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.SetAppBarColors (backgroundColorResId, titleColorResId, closeButtonColorResId, actionButtonColorResId));
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.bradarix.sdk.internal.ui']/class[@name='FeedbackStyle']/method[@name='setAppBarColors' and count(parameter)=4 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
        [Register ("setAppBarColors", "(IIII)Lcom/bradarix/sdk/internal/ui/FeedbackStyle;", "GetSetAppBarColors_IIIIHandler")]
        public virtual unsafe global::Com.Bradarix.Sdk.Internal.UI.FeedbackStyle SetAppBarColors (int backgroundColorResId, int titleColorResId, int closeButtonColorResId, int actionButtonColorResId)
        {
            // The ints fill slots in the order of the "(IIII)" signature: for example,
            // SetAppBarColors(a, b, c, d) sends a through d as args 0 through 3, which become
            // background, title, close button and action button.
            JniArgumentValue* __args = stackalloc JniArgumentValue [4];
            __args [0] = new JniArgumentValue (backgroundColorResId);
            __args [1] = new JniArgumentValue (titleColorResId);
            __args [2] = new JniArgumentValue (closeButtonColorResId);
            __args [3] = new JniArgumentValue (actionButtonColorResId);
            // Virtual invocation, so an override of setAppBarColors on the Java side runs if the
            // object's Java class supplies one.
            var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("setAppBarColors.(IIII)Lcom/bradarix/sdk/internal/ui/FeedbackStyle;", this, __args);
            return global::Java.Lang.Object.GetObject<global::Com.Bradarix.Sdk.Internal.UI.FeedbackStyle> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// Supplies the native entry point for setInputColors, which the Register attribute on
        /// SetInputColors names. The delegate is built once and cached.
        /// </summary>
        static Delegate GetSetInputColors_IIIHandler ()
        {
            if (cb_setInputColors_III == null)
                cb_setInputColors_III = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, int, IntPtr>) n_SetInputColors_III);
            return cb_setInputColors_III;
        }

        /// <summary>
        /// This is the Java-side entry point for setInputColors. It finds the peer without taking
        /// ownership of native__this, then forwards to the virtual SetInputColors.
        /// </summary>
        static IntPtr n_SetInputColors_III (IntPtr jnienv, IntPtr native__this, int backgroundColorResId, int textColorResId, int hintColorResId)
        {
            global::Com.Bradarix.Sdk.Internal.UI.FeedbackStyle __this = global::Java.Lang.Object.GetObject<global::Com.Bradarix.Sdk.Internal.UI.FeedbackStyle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.SetInputColors (backgroundColorResId, textColorResId, hintColorResId));
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.bradarix.sdk.internal.ui']/class[@name='FeedbackStyle']/method[@name='setInputColors' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
        [Register ("setInputColors", "(III)Lcom/bradarix/sdk/internal/ui/FeedbackStyle;", "GetSetInputColors_IIIHandler")]
        public virtual unsafe global::Com.Bradarix.Sdk.Internal.UI.FeedbackStyle SetInputColors (int backgroundColorResId, int textColorResId, int hintColorResId)
        {
            // The three ints match the "(III)" signature: background, text and hint, in that
            // order.
            JniArgumentValue* __args = stackalloc JniArgumentValue [3];
            __args [0] = new JniArgumentValue (backgroundColorResId);
            __args [1] = new JniArgumentValue (textColorResId);
            __args [2] = new JniArgumentValue (hintColorResId);
            var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("setInputColors.(III)Lcom/bradarix/sdk/internal/ui/FeedbackStyle;", this, __args);
            // The FeedbackStyle returned by Java is wrapped, and the wrapper takes ownership of
            // its local reference.
            return global::Java.Lang.Object.GetObject<global::Com.Bradarix.Sdk.Internal.UI.FeedbackStyle> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// Supplies the native entry point for setScreenColors, which the Register attribute on
        /// SetScreenColors names. The delegate is built once and cached.
        /// </summary>
        static Delegate GetSetScreenColors_IIHandler ()
        {
            if (cb_setScreenColors_II == null)
                cb_setScreenColors_II = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, IntPtr>) n_SetScreenColors_II);
            return cb_setScreenColors_II;
        }

        /// <summary>
        /// This is the Java-side entry point for setScreenColors. It finds the peer without taking
        /// ownership of native__this, then forwards to the virtual SetScreenColors.
        /// </summary>
        static IntPtr n_SetScreenColors_II (IntPtr jnienv, IntPtr native__this, int backgroundColorResId, int textColorResId)
        {
            global::Com.Bradarix.Sdk.Internal.UI.FeedbackStyle __this = global::Java.Lang.Object.GetObject<global::Com.Bradarix.Sdk.Internal.UI.FeedbackStyle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.SetScreenColors (backgroundColorResId, textColorResId));
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.bradarix.sdk.internal.ui']/class[@name='FeedbackStyle']/method[@name='setScreenColors' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
        [Register ("setScreenColors", "(II)Lcom/bradarix/sdk/internal/ui/FeedbackStyle;", "GetSetScreenColors_IIHandler")]
        public virtual unsafe global::Com.Bradarix.Sdk.Internal.UI.FeedbackStyle SetScreenColors (int backgroundColorResId, int textColorResId)
        {
            // Two ints in the order of the "(II)" signature: background first, then text.
            JniArgumentValue* __args = stackalloc JniArgumentValue [2];
            __args [0] = new JniArgumentValue (backgroundColorResId);
            __args [1] = new JniArgumentValue (textColorResId);
            // This is a virtual call, as in the other two setters, so overrides on the Java side
            // are respected.
            var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("setScreenColors.(II)Lcom/bradarix/sdk/internal/ui/FeedbackStyle;", this, __args);
            return global::Java.Lang.Object.GetObject<global::Com.Bradarix.Sdk.Internal.UI.FeedbackStyle> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

    }
}
