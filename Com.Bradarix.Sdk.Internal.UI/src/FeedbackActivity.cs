/*
 * A managed C# wrapper over the Java class registered above, an Android activity. Callers use it
 * to build the Intent that opens the feedback screen. The Java class, and each of its methods and
 * constructors, is reached through the shared _members lookup. GetIntent turns five strings into
 * JNI strings and passes them, along with a context and a FeedbackStyle, to Java's static
 * getIntent. It then wraps the Intent that comes back.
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
    /// <summary>
    /// DoNotGenerateAcw=true ties this type to the Java class named in the attribute, which already
    /// exists, instead of producing a new Java type for it.
    /// </summary>
    [global::Android.Runtime.Register ("com/bradarix/sdk/internal/ui/FeedbackActivity", DoNotGenerateAcw=true)]
    public class FeedbackActivity : global::Android.App.Activity
    {
        // Metadata.xml XPath field reference: path="/api/package[@name='com.bradarix.sdk.internal.ui']/class[@name='FeedbackActivity']/field[@name='REQUEST_CODE']"
        [Register ("REQUEST_CODE")]
        public const int RequestCode = 2222;

        /// <summary>
        /// A single static lookup of the Java class and its method IDs. The constructor and
        /// GetIntent find their Java targets through it, using name-and-signature strings.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/bradarix/sdk/internal/ui/FeedbackActivity", typeof (FeedbackActivity));

        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// The base class compares against this Java class and managed type when it decides how to
        /// dispatch calls on subclasses.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// The runtime uses this constructor to wrap a Java instance that already exists; transfer
        /// says whether the wrapper takes over the given reference.
        /// </summary>
        protected FeedbackActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.bradarix.sdk.internal.ui']/class[@name='FeedbackActivity']/constructor[@name='FeedbackActivity' and count(parameter)=0]"
        [Register (".ctor", "()V", "")]
        public unsafe FeedbackActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // If a handle is already set, a Java object already backs this instance, and creating
            // another here would leave one of the two without a peer.
            if (Handle != IntPtr.Zero)
                return;

            try {
                // The argument block has zero length because the Java constructor signature "()V"
                // takes no arguments.
                JniArgumentValue* __args = stackalloc JniArgumentValue [0];
                var __r = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), __args);
                // The handle must be adopted before FinishCreateInstance runs, so that the Java
                // constructor call has a managed peer to bind to. TransferLocalRef lets this
                // wrapper take ownership of the local reference.
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("()V", this, __args);
            } finally {
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.bradarix.sdk.internal.ui']/class[@name='FeedbackActivity']/method[@name='getIntent' and count(parameter)=7 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='java.lang.String'] and parameter[7][@type='com.bradarix.sdk.internal.ui.FeedbackStyle']]"
        [Register ("getIntent", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Lcom/bradarix/sdk/internal/ui/FeedbackStyle;)Landroid/content/Intent;", "")]
        public static unsafe global::Android.Content.Intent GetIntent (global::Android.Content.Context context, string title, string hint, string subjectHint, string messageHint, string sendButtonText, global::Com.Bradarix.Sdk.Internal.UI.FeedbackStyle style)
        {
            // Each of the five strings becomes a new JNI local reference here, and the finally
            // block below releases it.
            IntPtr native_title = JNIEnv.NewString (title);
            IntPtr native_hint = JNIEnv.NewString (hint);
            IntPtr native_subjectHint = JNIEnv.NewString (subjectHint);
            IntPtr native_messageHint = JNIEnv.NewString (messageHint);
            IntPtr native_sendButtonText = JNIEnv.NewString (sendButtonText);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [7];
                // A null context becomes a null Java reference (IntPtr.Zero) instead of throwing;
                // style, at args[6], is handled the same way.
                __args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (native_title);
                __args [2] = new JniArgumentValue (native_hint);
                __args [3] = new JniArgumentValue (native_subjectHint);
                __args [4] = new JniArgumentValue (native_messageHint);
                __args [5] = new JniArgumentValue (native_sendButtonText);
                __args [6] = new JniArgumentValue (style == null ? IntPtr.Zero : ((global::Java.Lang.Object) style).Handle);
                // The signature string has to match the Java method exactly: seven parameters in
                // this order, returning android.content.Intent. Otherwise the lookup fails at run
                // time.
                var __rm = _members.StaticMethods.InvokeObjectMethod ("getIntent.(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Lcom/bradarix/sdk/internal/ui/FeedbackStyle;)Landroid/content/Intent;", __args);
                // The returned local reference is handed to the Intent wrapper, which then owns
                // it.
                return global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                // These five string references are freed even if the call throws. Context and
                // style are not freed, because their handles belong to the objects passed in.
                JNIEnv.DeleteLocalRef (native_title);
                JNIEnv.DeleteLocalRef (native_hint);
                JNIEnv.DeleteLocalRef (native_subjectHint);
                JNIEnv.DeleteLocalRef (native_messageHint);
                JNIEnv.DeleteLocalRef (native_sendButtonText);
            }
        }
    }
}
