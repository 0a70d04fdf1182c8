/*
 * A logger that can also record a type's view state, with a prefix and optional extra text.
 */
using System;
using ObroMex.Core.Interfaces;

namespace ObroMex.Core.IProviders
{
    public interface IDebugTraceProvider:ILogger
    {

        void LogViewState(Type type, string prefix , string extensionMessage = "");
    }
}
