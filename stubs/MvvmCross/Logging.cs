// Stand-in for MvvmCross (logging): the framework's own error reports, written to standard error.
using System;

namespace MvvmCross.Logging
{
    internal static class MvxLog
    {
        public static void Error(string message)
        {
            Console.Error.WriteLine("[MvvmCross] " + message);
        }
    }
}
