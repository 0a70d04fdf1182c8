/*
 * A logger that also manages a list of providers, handles exceptions, breaks on info, and toggles
 * extended or internal-file logging.
 */
using System;
using System.Collections.Generic;

namespace ObroMex.Core.Interfaces
{
    public interface ILogService:ILogger
    {
        void HandleException(Exception ex);

        void LogInfoAndBreak(string msg);

        bool EnableExtendedLog { get; set; }

        List<ILogger> GetLogProviders();
        
        void AddProvider(ILogger logger);
        
        void RemoveProvider(ILogger logger);
        
        void SetDefaultLogProviders();

       bool LogToInternalFile { get; set; }
       
    }
}
