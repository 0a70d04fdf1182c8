using System;
using System.Collections.Generic;
using System.Text;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using MvvmCross;

namespace ObroMex.Core.Services
{
    /// <summary>
    /// Fans every log call out to a list of providers; the service is itself an ILogger so it can
    /// be passed anywhere a single provider is expected.
    /// </summary>
    public class LogService : ILogService, ILogger
    {
        private List<ILogger> _logProviders;
        private bool           _logToInternalFile;

        /// <summary>
        /// Min verbosity level that will be recorded to log. all lower level messages will be ignored
        /// </summary>
        public VerbosityLevel MinVerbosityLevel { get; set; }

        /// <summary>
        /// Enable/Disable Extended logging (private information)
        /// </summary>
        public bool EnableExtendedLog { get; set; }

        public bool LogToInternalFile {
            get { return _logToInternalFile; }
            set {
                _logToInternalFile = value;
                // The file provider is resolved on every set, so it must already be registered in
                // the IoC container before this property is first assigned.
                var providers = Mvx.IoCProvider.Resolve<ILogFileProvider>();
                AddRemoveProvider(providers,value);
            }
        }

        /// <summary>
        /// CTOR, will add default provider to _logProviders list
        /// </summary>
        public LogService()
        {
            // The constructor resolves providers from the IoC container, so this service must be
            // created only after those providers are registered.
            SetDefaultLogProviders();
        }

        /// <summary>
        /// Set default logging providers
        /// </summary>
        public void SetDefaultLogProviders()
        {
            // Replaces the whole list, so any provider added earlier, including the file provider,
            // is dropped until it is added again.
            _logProviders = new List<ILogger>();

            // Exactly one default provider is used: the debug trace in dev mode, Bradarix
            // otherwise.
            if (AppConsts.IsDevMode()) // For dev usage there is debug trace provider
            {
                _logProviders.Add(Mvx.IoCProvider.Resolve<IDebugTraceProvider>());
            }
            else
            {
                _logProviders.Add(Mvx.IoCProvider.Resolve<IBradarixProvider>());
            }
        }

        /// <summary>
        /// Log info
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="text"></param>
        public void Info(string tag, string text)
        {
            // Messages pass only when their level is at or above MinVerbosityLevel; for example, a
            // minimum of warning drops Info but keeps Warn.
            if (MinVerbosityLevel > VerbosityLevel.Info)
                return;

            _logProviders?.ForEach(provider => provider.Info(tag, text));
        }

        /// <summary>
        /// Log warning
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="text"></param>
        public void Warn(string tag, string text)
        {
            if (MinVerbosityLevel > VerbosityLevel.Warn)
                return;

            _logProviders?.ForEach(provider => provider.Warn(tag, text));
        }

        /// <summary>
        /// Log error
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="text"></param>
        public void Error(string tag, string text)
        {
            // Errors ignore MinVerbosityLevel and always reach every provider.
            _logProviders?.ForEach(provider => provider.Error(tag, text));
        }
        /// <summary>
        /// Mobile loggers like Bradarix can taggs and extended info about device
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public void SetDeviceString(string key, string val)
        {
            _logProviders?.ForEach(provider => provider.SetDeviceString(key, val));
        }

        /// <summary>
        /// Log Exception message
        /// </summary>
        /// <param name="ex"></param>
        public void HandleException(Exception ex)
        {
            // A null exception is ignored rather than logged as an empty error.
            if (ex == null)
                return;

            // Write exception details to the str builder
            
            StringBuilder strBuilder = new StringBuilder("Exception occurred. StackTrace:\n" + ex.StackTrace +
                                                         "\nMessage: " + ex.Message);

            // Only the first inner exception's message is appended; its stack trace and deeper
            // inner exceptions are not.
            if (ex.InnerException != null && ex.InnerException.Message != null)
                strBuilder.Append("\nInnerException: " + ex.InnerException.Message.Trim());

            // Create Error string
            Error("EXCEPTION", strBuilder.ToString());
        }

        /// <summary>
        /// Debug logging
        /// </summary>
        /// <param name="msg"></param>
        public void LogInfoAndBreak(string msg)
        {
            Info("DEBUG", msg);
        }

        /// <summary>
        /// Get all log provider
        /// </summary>
        /// <returns></returns>
        public List<ILogger> GetLogProviders()
        {
            return _logProviders;
        }

        /// <summary>
        /// Add log provideer to current _logProviders list
        /// </summary>
        /// <returns></returns>
        public void AddProvider(ILogger logger)
        {
            // The Contains check keeps a provider from being added twice, which would write every
            // message twice.
            if (!_logProviders.Contains(logger))
                _logProviders.Add(logger);
        }

        /// <summary>
        /// Remove log provider from current _logProviders list
        /// </summary>
        /// <returns></returns>
        public void RemoveProvider(ILogger logger)
        {
            if (_logProviders.Contains(logger))
                _logProviders.Remove(logger);
        }

        /// <summary>
        /// Remove/Add Provider from/to Log provider 
        /// </summary>
        /// <param name="logger">Add/Remove log provider</param>
        /// <returns></returns>
        private void AddRemoveProvider(ILogger logger,bool toAdd)
        {
            if(toAdd)
            {
                if(!_logProviders.Contains(logger))
                _logProviders.Add(logger);
            }
            else{

                // Remove on a provider that is not in the list does nothing, so no Contains check
                // is needed here.
                _logProviders.Remove(logger);
            }
        }
    }
}
