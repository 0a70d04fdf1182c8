/*
 * Wraps a lazily resolved NFC provider for a screen. The constructor can set IsNfcVisible from the
 * device's NFC support, and it stores the callback that receives tag text. Starting a scan points
 * the provider's callbacks at this object and then awaits the scan. Permission requests become a
 * MessageDialogViewModel for the view, and the provider's scan status is mirrored into
 * IsNfcScanning. Dispose releases the provider and drops the tag callback.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ObroMex.Core.ViewModels.NFC
{
    public class NfcViewModel : MvxNotifyPropertyChanged, IDisposable
    {
        private DeleteDialogViewModel _messageDialogViewModel;
        private Action<string> _onTagReadAction;
        private bool _isNfcVisible;
        private bool _isNfcScanning;
        private ICommand _startNfcScan;

        public DeleteDialogViewModel MessageDialogViewModel
        {
            get => _messageDialogViewModel;
            set => SetProperty(ref _messageDialogViewModel, value);
        }

        public Action<string> OnTagReadAction
        {
            get => _onTagReadAction;
            set => SetProperty(ref _onTagReadAction, value);
        }

        public bool IsNfcVisible
        {
            get => _isNfcVisible;
            set => SetProperty(ref _isNfcVisible, value);
        }

        public bool IsNfcScanning
        {
            get => _isNfcScanning;
            set => SetProperty(ref _isNfcScanning, value);
        }

        /// <summary>
        /// Resolved from the IoC container on the first access to Value.
        /// </summary>
        public Lazy<INfcProvider> NfcProvider = new Lazy<INfcProvider>(Mvx.IoCProvider.Resolve<INfcProvider>);

        private readonly Lazy<ILocalizationService> _localizationService = new Lazy<ILocalizationService>(AppServices.GetIocDependcy<ILocalizationService>);


        public ICommand StartNfcScanCommand
        {
            get
            {
                if (_startNfcScan == null)
                {
                    _startNfcScan = new MvxAsyncCommand(StartScanAsync);
                }

                return _startNfcScan;
            }
        }

        /// <summary>
        /// With withAbilityCheck false, the provider is not touched here and IsNfcVisible stays
        /// false.
        /// </summary>
        public NfcViewModel(Action<string> onTagRead, bool withAbilityCheck = true)
        {
            if (withAbilityCheck)
            {
                IsNfcVisible = NfcProvider.Value.DeviceHasNfc();
            }

            OnTagReadAction = onTagRead;
        }

        /// <summary>
        /// Accessing Value here resolves the provider if no scan ever ran.
        /// </summary>
        public void Dispose()
        {
            NfcProvider.Value.Dispose();
            OnTagReadAction = null;
        }

        /// <summary>
        /// The provider's continuation is passed into a dialog built from the localized scan header
        /// and paragraph, so the dialog carries the continuation.
        /// </summary>
        private void AskPermission(Func<Task> arg)
        {
            MessageDialogViewModel = new DeleteDialogViewModel(_localizationService.Value.TextSource["NfcScan_ScanNfcTagHeader"],
                                                               _localizationService.Value.TextSource["NfcScan_Paragraph1"],
                                                               arg, true);
        }

        private void OnScanStatusChanged(bool scan)
        {
            IsNfcScanning = scan;
        }

        /// <summary>
        /// The callbacks are set again before every scan, so the provider reports to this instance.
        /// It also gets OnTagReadAction as it stands at that moment, and later changes reach it
        /// only on the next scan.
        /// </summary>
        private async Task StartScanAsync()
        {
            NfcProvider.Value.AskPermission = AskPermission;
            NfcProvider.Value.OnTagRead = OnTagReadAction;
            NfcProvider.Value.DidStartScan = OnScanStatusChanged;
            try
            {
                await NfcProvider.Value.ScanNfcTag();
            }
            catch (OperationCanceledException)
            {
                //If user cancel the operation
            }
        }
    }
}
