/*
 * Scans NFC tags. ScanNfcTag starts a scan, and the tag text arrives through OnTagRead.
 * DidStartScan receives a flag, AskPermission receives an async action, and CancelScan takes an
 * optional token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ObroMex.Core.IProviders
{
    public interface INfcProvider:IDisposable
    {
        int NfcTimeOut { get; set; }

        Action<string> OnTagRead { get; set; }

        Action<bool> DidStartScan { get; set; }

        Action<Func<Task>> AskPermission { get; set; }

        Task ScanNfcTag();
        
        void CancelScan(CancellationToken token = default(CancellationToken));

        bool DeviceHasNfc();
    }
}
