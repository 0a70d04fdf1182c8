/*
 * Appends timestamped log lines to a per-day text file in a Logs folder under the app's external
 * files directory. The constructor makes sure the folder exists. Each Error, Info, Warn or
 * SetDeviceString call formats its arguments, then opens the day's file, appends to it and closes
 * it.
 */
using System;
using System.Globalization;
using System.IO;
using Android.App;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using MvvmCross;
using Mindscape.Raygun4Net;
using System.Runtime.CompilerServices;

namespace ObroMex.Droid.Provaiders
{
    public class LogFileProvider : ILogFileProvider
    {
        public VerbosityLevel MinVerbosityLevel { get; set; }

        public LogFileProvider()
        {            
            try
            {
                // CreateDirectory does nothing if the folder already exists; a failure is handed
                // to the log service when one is registered.
                Directory.CreateDirectory(GetDirectoryPath());
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>()?.HandleException(ex);
            }
        }

        #region ILogger implementation

        public void Error(string tag, string text)
        {
            Print($"Tag = '{tag}'; Text = '{text}'", nameof(Error));
        }

        public void Info(string tag, string text)
        {
            Print($"Tag = '{tag}'; Text = '{text}'", nameof(Info));
        }

        public void SetDeviceString(string key, string val)
        {
            Print($"Key = '{key}'; Value = '{val}'", nameof(SetDeviceString));
        }

        public void Warn(string tag, string text)
        {
            Print($"Tag = '{tag}'; Text = '{text}'", nameof(Warn));
        }
        #endregion

        private void Print(string text, [CallerMemberName] string method = "")
        {
            // Only the time of day is written because the file name already carries the date,
            // giving entries such as "14:05:09 Warn: Tag = 'a'; Text = 'b'".
            var dateTime = DateTime.Now.ToString("HH:mm:ss", new CultureInfo("en-US"));

            var fileEntry = dateTime + " " + method + ": " + text + "\n";

            using (var outputStreamWriter = new StreamWriter(GetFilePath(), true))
            {
                outputStreamWriter.WriteLine(fileEntry);
            }
        }

        static string GetFileName()
        {
            // A new file starts each calendar day, named in the form yyyyMMdd_log.txt.
            return $"{DateTime.Now:yyyyMMdd}_log.txt";
        }

        static string GetDirectoryPath()
        {
            // If no external files directory is available, Path.Combine("", "Logs") gives the
            // relative path "Logs".
            return Path.Combine(Application.Context.GetExternalFilesDir(null)?.AbsolutePath ?? string.Empty, "Logs");
        }

        static string GetFilePath()
        {
            return Path.Combine(GetDirectoryPath(), GetFileName());
        }
    }
}
