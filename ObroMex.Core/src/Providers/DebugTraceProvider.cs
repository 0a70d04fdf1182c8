/*
 * A logger whose Info, Warn and Error calls forward to a private Trace method with the matching
 * TraceLevel. In the code shown, Trace and SetDeviceString have empty bodies, so these calls
 * produce no output. MinVerbosityLevel is stored but never read here. LogViewState works only with
 * a debugger attached: it derives a short view name from a type's name and passes it to Trace at
 * verbose level.
 */
using System;
using System.Diagnostics;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using MvvmCross;

namespace ObroMex.Core.Providers
{
    public class DebugTraceProvider : IDebugTraceProvider, ILogger
    {
        public VerbosityLevel MinVerbosityLevel { get; set; }

        public void Info(string tag, string text)
        {
            Trace(TraceLevel.Info, tag, text);
        }
        public void Warn(string tag, string text)
        {
            Trace(TraceLevel.Warning, tag, text);
        }
        public void Error(string tag, string text)
        {
            Trace(TraceLevel.Error, tag, text);
        }

        public void SetDeviceString(string key, string val)
        {
        }

        #region Private Methods

        private void Trace(TraceLevel level, string tag, string message)
        {
        }

        /// <summary>
        /// הדפסת המסך שהמשתמש רואה כרגע לגרסת פיתוח
        /// </summary>
        /// <param name="type">סוג המסך</param>
        /// <param name="prefix"></param>
        /// <param name="extensionMessage"></param>
        public void LogViewState(Type type, string prefix, string extensionMessage = "")
        {
            #region Arrange

            // Without an attached debugger, no name is derived and nothing is traced.
            if (!Debugger.IsAttached)
                return;

            try
            {
                var viewName = "";

                if (type != null)
                {
                    var fullName = type.ToString();
                    // Uses the last occurrence of Model, so a type named Foo.Views.HomeViewModel
                    // yields HomeView: the substring runs from just after the last dot up to
                    // Model.
                    var indexOfModel = fullName.LastIndexOf("Model", StringComparison.Ordinal);

                    var lastIndexOfDot = fullName.LastIndexOf(".", StringComparison.Ordinal) + 1;
                    // If Model does not occur after the last dot, the computed length is negative,
                    // Substring throws, and the catch below hands the exception to the log
                    // service.
                    viewName = fullName.Substring(lastIndexOfDot, indexOfModel - lastIndexOfDot);
                }

                // The whole formatted message is passed as the tag argument, with an empty text
                // argument.
                Trace(TraceLevel.Verbose, $"{prefix} {viewName}  ,  {extensionMessage}", "");
            }
            catch (Exception e)
            {
                Mvx.IoCProvider.Resolve<ILogService>()?.HandleException(e);
            }

            #endregion
        }

        #endregion
    }
}
