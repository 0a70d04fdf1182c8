/*
 * A consumer that supplies an async task to run on a network error.
 */
using System;
using System.Threading.Tasks;

namespace ObroMex.Core.Interfaces
{
    public interface IErrorConsumer
    {
        Func<Task> NetWorkErrorTask { get; }
    }
}
