/*
 * An observable source of IP strings: start or stop it, subscribe observers, unsubscribe them with
 * a bool result, or switch it to reverse proxy.
 */
using System;

namespace ObroMex.Core.Interfaces
{
    public interface IIpTicker
    {
        bool IsEnable { get; set; }

        IDisposable Subscribe(IObserver<string> observer);

        bool UnSubscribe(IObserver<string> observer);

        void Start();

        void Stop();

        void SetAsReverseProxy();
    }
}
