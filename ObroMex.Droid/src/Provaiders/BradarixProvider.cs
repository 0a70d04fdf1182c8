/*
 * Serves both as the Bradarix provider and as an ILogger, forwarding Info, Warn and Error text
 * with its tag to the Bradarix SDK log and passing device strings to the SDK. The constructor only
 * queues SDK initialization on the application's main synchronization context. Init and crash
 * reporting therefore run later on that thread, and a failure there is written to the console
 * rather than thrown.
 */
using System;
using Android.App;
using Com.Bradarix.Sdk;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;

namespace ObroMex.Droid.Provaiders
{
    class BradarixProvider : IBradarixProvider, ILogger
    {
        public BradarixProvider()
        {
            Application.SynchronizationContext.Post(_ =>
            {
                try
                {
                    Bradarix.Init(Application.Context, "YOUR_BRADARIX_APP_KEY", true);
                    Bradarix.EnableXamarinCrashReporting();
                    Console.WriteLine($"Sucessful Regsiter Bradarix ID: {Bradarix.SessionIdentifier}");
                }
                catch (Exception e)
                {
                    Console.WriteLine($"Failed Regsiter To Bradarix Init Expcetion {e}");
                }
            }, null);
         
        }


        public VerbosityLevel MinVerbosityLevel { get; set; }

        public void Info(string tag, string text)
        {
            // Info is logged at the SDK's Debug level; all three log methods pass zero and two
            // empty strings as the leading arguments.
            Bradarix.Log((long)0, string.Empty, string.Empty, Com.Bradarix.Sdk.LogLevel.Debug, tag, text);
        }

        public void Warn(string tag, string text)
        {
            Bradarix.Log((long)0, string.Empty, string.Empty, Com.Bradarix.Sdk.LogLevel.Warning, tag, text);
        }

        public void Error(string tag, string text)
        {
            Bradarix.Log((long)0, string.Empty, string.Empty, Com.Bradarix.Sdk.LogLevel.Error, tag, text);
        }

        public void SetDeviceString(string key, string val)
        {
            Bradarix.SetDeviceString(key, val);
        }

        public void AddTagFilter(string filter)
        {

        }

        public void RemoveTagFilter(string filter)
        {

        }
    }
  
}
