// Stand-in for the Java side of the logging SDK's feedback screen (com.bradarix.sdk.internal.ui), which the managed
// binding in Com.Bradarix.Sdk.Internal.UI reaches through JNI: the classes are played by handlers in the Android
// stand-in's JNIEnv.JavaClasses. FeedbackStyle keeps the colours it is given; FeedbackActivity.getIntent returns an
// intent for the feedback activity that carries the texts and the style as extras.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Runtime;

namespace Com.Bradarix.Sdk
{
    static class FeedbackJavaSide
    {
        const string Package = "com/bradarix/sdk/internal/ui/";

        // Any use of this assembly loads the SDK's Java classes, as the APK carries them.
        [ModuleInitializer]
        internal static void Load()
        {
            lock (JNIEnv.JavaClasses)
            {
                JNIEnv.JavaClasses[Package + "FeedbackStyle"] = Style;
                JNIEnv.JavaClasses[Package + "FeedbackActivity"] = Activity;
            }
        }

        static object Style(string member, object self, object[] args)
        {
            if (member.StartsWith("<init>.", StringComparison.Ordinal))
                return new StyleObject();
            // setAppBarColors / setInputColors / setScreenColors: keep the colour resource ids, return this.
            var style = (StyleObject)self;
            style.Colors[member.Substring(0, member.IndexOf('.'))] = args.Cast<int>().ToArray();
            return style;
        }

        static object Activity(string member, object self, object[] args)
        {
            if (member.StartsWith("<init>.", StringComparison.Ordinal))
                return new object();
            if (!member.StartsWith("getIntent.", StringComparison.Ordinal))
                throw new MissingMethodException(Package + "FeedbackActivity", member);
            var intent = new Intent((Context)args[0], PeerType(Package + "FeedbackActivity"));
            intent.PutExtra("title", (string)args[1]);
            intent.PutExtra("hint", (string)args[2]);
            intent.PutExtra("subjectHint", (string)args[3]);
            intent.PutExtra("messageHint", (string)args[4]);
            intent.PutExtra("sendButtonText", (string)args[5]);
            if (args[6] is StyleObject style)
                intent.PutExtra("style", (Java.IO.ISerializable)Peer(style));
            return intent;
        }

        // The managed wrapper bound to a Java-side object.
        static Java.Lang.Object Peer(Java.Lang.Object javaObject) =>
            Java.Lang.Object.GetObject<Java.Lang.Object>(JNIEnv.ToLocalJniHandle(javaObject), JniHandleOwnership.TransferLocalRef);

        // The managed class registered for a Java class name (the activity the intent starts).
        static Type PeerType(string jniName) =>
            AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "Mono.Android"))
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        return e.Types.Where(t => t != null).ToArray();
                    }
                })
                .FirstOrDefault(t => t.GetCustomAttribute<RegisterAttribute>(false)?.Name == jniName);

        sealed class StyleObject : Java.Lang.Object
        {
            public Dictionary<string, int[]> Colors { get; } = new Dictionary<string, int[]>();
        }
    }
}
