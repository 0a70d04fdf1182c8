/*
 * Disposal handle returned by a subscription. It keeps a reference to the shared observer list
 * and, on Dispose, removes its one observer from that list.
 */
using System;
using System.Collections.Generic;

namespace ObroMex.Core.Observers.Base
{
    public class UnSubscriber : IDisposable
    {
        private readonly List<IObserver<string>> _observers;
        private readonly IObserver<string> _observer;

        public UnSubscriber(List<IObserver<string>> observers, IObserver<string> observer)
        {
            _observers = observers;
            _observer = observer;
        }

        public void Dispose()
        {
            // A null observer, or one already removed, makes Dispose do nothing, so disposing
            // twice is harmless.
            if (_observer != null && _observers.Contains(_observer))
            {
                _observers.Remove(_observer);
            }
        }
    }
}
