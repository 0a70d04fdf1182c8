/*
 * Base class for a Bluetooth wand reader. Connect picks a wand device, rejects unsupported wand
 * types and old firmware, and sets the read mode that the subclass supplies. Only then does it
 * start a background loop that polls the wand once a second. The loop splits each read into
 * CRLF-separated responses, hands the payload of every "OK(" line to the subclass's
 * OnReadIncoming, beeps on error lines, and reports failures through OnError before cancelling
 * itself. PairTags separately posts a tag assignment event and turns any failure into a translated
 * message.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Events.NonLactation.Tags;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Search;

namespace ObroMex.Core.Models.Wand.WandReaders
{
    public abstract class WandReader
    {
        /// <summary>
        /// Async handler signature; each subclass declares and raises its own OnNewReadItem event.
        /// </summary>
        public delegate Task NewReadItemDelegate(object item);
        public abstract event NewReadItemDelegate OnNewReadItem;
        /// <summary>
        /// The read loop calls this with the service's error, or with FailedToConnect after an
        /// exception, and cancels itself right after the call.
        /// </summary>
        public Func<BluetoothError, Task> OnError { get; set; }

        protected IWandService WandService;
        protected IAppServices AppServices;
        
        /// <summary>
        /// The outer task completes when WandReadsTask first yields, and the polling loop goes on
        /// in the inner task, which nothing here awaits.
        /// </summary>
        private Task<Task> _wandReadsTask;
        private CancellationTokenSource _wandReadsCancellationTokenSource;

        /// <summary>
        /// Passed to ChangeReadModeAsync during Connect; Agrident wands are accepted only when this
        /// is 3.
        /// </summary>
        protected abstract int ReadMode { get; }
        /// <summary>
        /// Receives the text extracted from each "OK(" response; when null, successful reads are
        /// dropped.
        /// </summary>
        protected abstract Func<string, Task> OnReadIncoming { get; }

        protected WandReader(IAppServices appServices)
        {
            // Resolved from the MvvmCross IoC container, so an IWandService must be registered
            // before any reader is constructed.
            WandService = MvvmCross.Mvx.IoCProvider.Resolve<IWandService>();
            AppServices = appServices;
        }

        public async Task<BluetoothError> Connect()
        {
            // Item1 is the device list and Item2 the error; an error returns at once, before any
            // device is chosen.
            var devicesRes = await WandDeviceHelper.GetWands();
            if (devicesRes.Item2 != BluetoothError.None)
            {
                return devicesRes.Item2;
            }

            // The stored current device is kept only if its address still appears in the list;
            // otherwise the first listed device becomes current.
            if (WandDeviceHelper.CurrentWandDevice == null || !devicesRes.Item1.Any(device =>
                    device.Address == WandDeviceHelper.CurrentWandDevice.Address))
            {
                await WandDeviceHelper.SetCurrent(devicesRes.Item1.First());
            }

            var wandType = WandDeviceHelper.GetWandType(WandDeviceHelper.CurrentWandDevice?.Name);

            // This check runs before any connection attempt, so an unsupported mode never touches
            // the device.
            if (wandType == WandType.Agrident && ReadMode != 3)
                return BluetoothError.UnsupportedAction;

            var connectResult = await WandService.ConnectAsync(WandDeviceHelper.CurrentWandDevice?.Address);
            if (connectResult != BluetoothError.None)
            {
                return connectResult;
            }

            var version = await WandService.GetVersion();

            var minimumVersion = wandType == WandType.Agrident
                ? AppConsts.Wand.MinimumAgridentFirmwareVersion
                : AppConsts.Wand.MinimumValbelioFirmwareVersion;

            // A null version counts as incompatible, as does one below the minimum for the
            // detected wand type.
            if (version == null || version < minimumVersion)
            {
                return BluetoothError.WandNotCompatible;
            }

            // The read mode is changed only after the firmware check has passed.
            connectResult = await WandService.ChangeReadModeAsync(ReadMode);
            if (connectResult != BluetoothError.None)
            {
                return connectResult;
            }

            // The read loop starts only when every step above succeeded; each failure returns its
            // own error without starting it.
            StartWandReadTask();
            
            return BluetoothError.None;
        }

        public async Task Disconnect()
        {
            // The null check covers Disconnect before any Connect; the loop notices the cancel
            // only at its next condition check, after any pending read or delay.
            _wandReadsCancellationTokenSource?.Cancel();
            await WandService.DisconnectAsync();
        }

        public async Task GoToSettings()
        {
            await WandService.GoToSettingsAsync();
        }

        /// <summary>
        /// Pulls the "result" object out of the error text, takes the first failure's key and
        /// translates it; returns an empty string when nothing can be parsed.
        /// </summary>
        protected virtual string SetErrorMessage(string errorString)
        {
            var msg = "";
            var res = JsonHelper.DeSerializerResponse<ErrorModelResult>(errorString, "result");
            var errorResult = res?.Failures.FirstOrDefault();
            if (errorResult != null)
                msg = ErrorHelper.GetErrorTypeTranslation(errorResult.Key);

            return msg;
        }


        protected async Task<SearchEntity> GetSearchEntityByEidTag(string eidTag)
        {
            // The whole search entity list is fetched for every lookup and filtered locally by
            // exact RFID tag match; no data or no match yields null.
            var searchEntityWebResult = await AppServices.DataService.GetSearchEntities();
            if (searchEntityWebResult.HasData)
            {
                var resultData = searchEntityWebResult.Data?.Result?.Where(entity => entity.EntityRfidTagNumber == eidTag).ToList();
                if (resultData != null && resultData.Any())
                    return resultData.First();
            }

            return null;
        }

        /// <summary>
        /// Returns null when the event is created, otherwise a translated error message.
        /// </summary>
        public async Task<string> PairTags(string flexTag, int animalId, EventType eventType, TagType tagType)
        {

            var startTime = DateTime.Now;
            // Removes the whole milliseconds from the start time, so 10:15:30.456 becomes 10:15:30
            // (any sub-millisecond ticks remain).
            startTime = startTime.AddMilliseconds(startTime.Millisecond * -1);
            var createEventModel = new AssignRenrevelTagEventModel()
            {
                Type = eventType,
                Tag = new TagModel()
                {
                    TagType = tagType,
                    TagNumber = flexTag
                },
                StartDateTime = startTime,
                AnimalId = animalId
            };
            var eventResponse = await AppServices.DataService.CreateEvent(createEventModel);

            string errorMessage = null;
            if (eventResponse.HasError && !string.IsNullOrEmpty(eventResponse.ErrorMessage))
            {
                errorMessage = SetErrorMessage(eventResponse.ErrorMessage);
            }
            // Covers both an empty error text and one whose failure key could not be parsed or
            // translated, so an error response always gets the generic translation rather than
            // null.
            if (eventResponse.HasError && string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = Converters.StaticConverters.TextSourceConverter.GetTranslation("Enum_ErrorTypes_Null");
            }

            // The assignment is tracked only when the response carries no error.
            if (string.IsNullOrEmpty(errorMessage))
            {
                AppServices.AnalyticBizModelProvider.TrackEvent("wand", "tag_assigned", "tag_assigned");
            }

            return errorMessage;
        }


        private void StartWandReadTask()
        {
            _wandReadsCancellationTokenSource = new CancellationTokenSource();
            // The token is given only to the Task constructor; the loop itself stops by checking
            // IsCancellationRequested.
            _wandReadsTask = new Task<Task>(WandReadsTask, _wandReadsCancellationTokenSource.Token);
            _wandReadsTask.Start();
        }

        private async Task WandReadsTask()
        {
            while (!_wandReadsCancellationTokenSource.IsCancellationRequested)
            {
                var read = 0;
                try
                {
                    // With no current device the loop just waits one second and checks again.
                    if (WandDeviceHelper.CurrentWandDevice != null)
                    {
                        var (readResult, error) = await WandService.ReadDataAsync();
                        if (error == BluetoothError.None && !string.IsNullOrEmpty(readResult))
                        {
                            // One read can hold several responses: "OK(123)\r\nERR(X)\r\n" splits
                            // into "OK(123)", "ERR(X)" and a trailing empty item, which the check
                            // below skips.
                            var results = readResult.Split(new[] { "\r\n" }, StringSplitOptions.None);
                            foreach (var item in results)
                            {
                                if (!string.IsNullOrEmpty(item))
                                {
                                    if (item.StartsWith("OK("))
                                    {
                                        if (OnReadIncoming != null)
                                        {
                                            // The CRLF that the split removed is added back before
                                            // the payload inside OK(...) is extracted.
                                            await OnReadIncoming?.Invoke(RegexHelper.GetInsideWandResponseOk(item + "\r\n"));
                                        }
                                    }
                                    else if (item.StartsWith("ERR(") && !item.Contains("ERR(TAG_TIME_OUT)"))
                                    {
                                        // Every error line except a tag timeout makes the wand
                                        // beep; timeouts are ignored without feedback.
                                        await WandService.BeepAsync(400, 300, 3,true);
                                    }
                                }
                            }
                        }
                        else if (error != BluetoothError.None && OnError != null)
                        {
                            await OnError(error);
                            _wandReadsCancellationTokenSource.Cancel();
                        }
                    }
                    await Task.Delay(1000);
                }
                catch (Exception)
                {
                    // An exception skips the one-second delay; with no OnError handler the loop
                    // retries at once.
                    read = 1;
                }

                if (read == 1 && OnError != null)
                {
                    await OnError(BluetoothError.FailedToConnect);
                    _wandReadsCancellationTokenSource.Cancel();
                }
            }
        }

    }
}
