/*
 * Reports connectivity through the Connectivity plugin and lets one error consumer re-run its work
 * when the connection comes back. RegisterForError shows or hides the network-error notice and
 * subscribes to connectivity changes. On each change the notice is updated, and if the device is
 * connected, the consumer's NetWorkErrorTask is awaited on a thread-pool task and any exception is
 * logged. Only the first registered consumer is kept until it is unregistered.
 */
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using System;
using System.Threading.Tasks;
using MvvmCross;

namespace ObroMex.Core.Services
{
    public class NetworkService : INetworkService
    {
        private IErrorConsumer _errorConsumer;
        private readonly INotifyUserProvider _notifyUserProvider;

        public NetworkService(INotifyUserProvider notifyUserProvider)
        {
            _notifyUserProvider = notifyUserProvider;
        }

        public bool IsConnected
        {
            get { return CrossConnectivity.Current.IsConnected; }
        }

        public void RegisterForError(IErrorConsumer errorConsumer)
        {
            _notifyUserProvider?.ShowHideNetWorkError(IsConnected);

            // Removing the handler before adding it means repeated registrations leave it attached
            // once, so each change runs it once.
            CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
            CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;

            if (_errorConsumer == null)
                _errorConsumer = errorConsumer;
        }

        public void UnregisterForError(IErrorConsumer consumer)
        {
            // Unregistering takes effect only while connected and only for the consumer currently
            // held. Otherwise the handler stays attached and the consumer is kept.
            if (IsConnected && _errorConsumer != null && consumer == _errorConsumer)
            {
                CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
                _errorConsumer = null;
            }
        }

        private async void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            _notifyUserProvider?.ShowHideNetWorkError(IsConnected);
            await UpdateConnectionChanged();
        }

        private async Task UpdateConnectionChanged()
        {
            await Task.Run(async () =>
            {
                if (IsConnected)
                    if (_errorConsumer != null && _errorConsumer.NetWorkErrorTask != null)
                    {
                        try
                        {
                            await _errorConsumer.NetWorkErrorTask?.Invoke();
                        }
                        catch (Exception ex)
                        {
                            // Ignore any errors on refresh
                            Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
                        }
                    }
            });
        }
    }
}
