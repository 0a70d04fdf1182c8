/*
 * Runs NFC scans on the current top activity, which is cast to MainView. A scan hooks that view's
 * TagRead event, turns on foreground dispatch and starts a timeout, and a new scan cancels the
 * previous scan's timeout. The first outcome ends the scan and reports a string through OnTagRead.
 * A readable text tag gives its payload, any other intent gives an empty string, and the timeout
 * gives an empty string through CancelScan. DidStartScan tells the caller when scanning begins and
 * ends, and a disabled adapter leads to the NFC settings screen. The adapter, the top-activity
 * lookup and the cancellation source are kept across scans and released in Dispose.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Nfc;
using Android.Provider;
using System.Text;
using ObroMex.Core.IProviders;
using MvvmCross;
using ObroMex.Droid.Views;
using MvvmCross.Platforms.Android;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using ObroMex.Droid.Utiles;
using ObroMex.Core.Infra.ExtensionMethods;

namespace ObroMex.Droid.Provaiders
{
    public class NfcProvider : INfcProvider, IDisposable
    {
        public Action<string> OnTagRead { get; set; }
        public Action<bool> DidStartScan { get; set; }
        public Action<Func<Task>> AskPermission { get; set; }
        /// <summary>
        /// Timeout in milliseconds; the default 10000 ends a scan with no tag after 10 seconds.
        /// </summary>
        public int NfcTimeOut { get; set; } = 10000;
        public readonly int NfcRequestCode = 1001;

        private NfcAdapter _nfcAdapter;
        private IMvxAndroidCurrentTopActivity _top;
        private CancellationTokenSource _cts = new CancellationTokenSource();

        public async Task ScanNfcTag()
        {
            if (DeviceHasNfc())
            {
                var havePermission = PermissionUtil.HavePermissons(NfcRequestCode, new List<string> { Manifest.Permission.Nfc });

                // The top-activity service is resolved once and reused by later scans.
                _top = _top ?? Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                // The default adapter is cached as well. The remove-then-add that follows keeps
                // NfcHandling subscribed to TagRead exactly once, however many scans run.
                _nfcAdapter = _nfcAdapter ?? NfcAdapter.GetDefaultAdapter(Application.Context);

                ((MainView)_top.Activity).TagRead -= NfcHandling;
                ((MainView)_top.Activity).TagRead += NfcHandling;

                // With permission and NFC switched on, this awaits the whole scan until a tag, a
                // non-text intent or the timeout ends it.
                if (havePermission && _nfcAdapter.IsEnabled)
                {
                    await StartNfcScanWithTimeOut();
                }
                else if (havePermission)
                {
                    // NFC is switched off, so the caller is told no scan started. The settings
                    // opener is then either handed to AskPermission or run directly.
                    DidStartScan?.Invoke(false);
                    if (AskPermission != null)
                        AskPermission.Invoke(GoToSettings);
                    else
                        await GoToSettings();
                }
            }
            // Reached on every path, so a finished, refused or unsupported scan ends with
            // DidStartScan(false).
            DidStartScan?.Invoke(false);
        }

        public void CancelScan(CancellationToken token = default(CancellationToken))
        {
            // A token that is already canceled throws OperationCanceledException before dispatch
            // is stopped.
            token.ThrowIfCancellationRequested();

            _nfcAdapter?.DisableForegroundDispatch(_top?.Activity);
            // An empty string is the result OnTagRead sees for a timeout or a cancel.
            OnTagRead?.Invoke(string.Empty);
        }

        public bool DeviceHasNfc()
        {
            return Application.Context.PackageManager.HasSystemFeature(PackageManager.FeatureNfc);
        }

        public void Dispose()
        {
            // Detaches from the view first so no later tag intent reaches this instance.
            if (_top != null)
                ((MainView)_top.Activity).TagRead -= NfcHandling;

            _cts?.Cancel();
            _cts?.Dispose();
            _cts = null;

            _nfcAdapter?.Dispose();
            _nfcAdapter = null;

            OnTagRead = null;
            DidStartScan = null;
            AskPermission = null;
            _top = null;
        }

        /// <summary>
        /// Single exit for results: it unhooks the handler so only the first intent after a scan is
        /// handled, then reports the text.
        /// </summary>
        private void NfcProvider_TagRead(string obj)
        {
            ((MainView)_top.Activity).TagRead -= NfcHandling;
            OnTagRead?.Invoke(obj);
        }

        private void NfcHandling(Intent intent)
        {
            // Starts empty so every path that decodes no payload reports an empty string.
            var transInfo = string.Empty;

            // Nfc active, but other app in screen foreground
            if ((intent.Action != NfcAdapter.ActionNdefDiscovered) || (!intent.Type.Contains("text/plain")))
            {
                // Canceling the token stops the pending timeout, so CancelScan does not also run
                // for this scan.
                _cts?.Cancel();
                _nfcAdapter?.DisableForegroundDispatch(_top?.Activity);
                NfcProvider_TagRead(transInfo);
                return;
            }
            // Nfc active, right app in foreground
            if (intent.GetParcelableExtra(NfcAdapter.ExtraTag) is Tag)
            {
                _cts?.Cancel();
                _nfcAdapter?.DisableForegroundDispatch(_top?.Activity);

                // Only the first record of the first NDEF message is read, and only when its TNF
                // is well-known; its payload bytes are decoded as ASCII.
                var parcelables = intent.GetParcelableArrayExtra(NfcAdapter.ExtraNdefMessages);
                if (parcelables.IsNotNullOrEmpty())
                {
                    var location = ((NdefMessage)parcelables[0])?.GetRecords()[0];
                    if (location != null && location.Tnf == NdefRecord.TnfWellKnown)
                    {
                        transInfo = Encoding.ASCII.GetString(location.GetPayload());
                    }
                }
            }

            NfcProvider_TagRead(transInfo);
        }

        private async Task StartNfcScanWithTimeOut()
        {
            // Canceling the old source ends any earlier timeout before a fresh source is created
            // for this scan.
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = new CancellationTokenSource();

            // The pending intent targets the same activity class with SingleTop, so the tag intent
            // goes to the running instance rather than a new one.
            Intent intent = new Intent(_top.Activity, _top.Activity.GetType()).AddFlags(ActivityFlags.SingleTop);
            PendingIntent pendingIntent = PendingIntent.GetActivity(_top.Activity, 0, intent, 0);

            _nfcAdapter.EnableForegroundDispatch(_top.Activity, pendingIntent, null, null);
            DidStartScan?.Invoke(true);

            var token = _cts.Token;
            // ContinueWith lets the await finish normally whether the delay elapses or is
            // canceled. Only an elapsed delay, such as 10000 ms with no tag, calls CancelScan.
            await Task.Delay(NfcTimeOut, token).ContinueWith(task =>
            {
                if (!task.IsCanceled)
                    CancelScan(token);
            });
        }

        private Task GoToSettings()
        {
            // Opens the system NFC settings from a thread-pool task; nothing happens if no top
            // activity is known.
            return Task.Run(() =>
            {
                var intent = new Intent();
                intent.SetAction(Settings.ActionNfcSettings);
                _top?.Activity?.StartActivity(intent);
            });
        }
    }
}
