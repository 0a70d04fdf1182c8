/*
 * Three wand readers extend WandReader, each giving a read mode number and a Func<string, Task>
 * handler exposed through OnReadIncoming. The EID and flex readers pass the incoming string
 * unchanged to OnNewReadItem subscribers. The pairing reader expects an EID and a flex tag
 * separated by a comma. It looks the animal up by EID and pairs the flex tag to it. It then beeps
 * for success or failure and hands a WandResultReportItem to subscribers, toggling a loading
 * callback from the caller around the work.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.WorkingList;
using MvvmCross.Navigation;

namespace ObroMex.Core.Models.Wand.WandReaders
{
    public class AssignEidTagWandReader : WandReader
    {
        public override event NewReadItemDelegate OnNewReadItem;

        protected override Func<string, Task> OnReadIncoming => Wand_OnReadIncoming;
        protected override int ReadMode { get; } = 3;

        public AssignEidTagWandReader(IAppServices appServices) : base(appServices)
        {
        }

        private async Task Wand_OnReadIncoming(string eidTagNumber)
        {
            // With no subscriber the read is dropped; nothing is kept for later subscribers.
            if (OnNewReadItem == null)
                return;

            await OnNewReadItem.Invoke(eidTagNumber);
        }
    }

    public class AssignFlexTagWandReader : WandReader
    {
        public override event NewReadItemDelegate OnNewReadItem;

        protected override Func<string, Task> OnReadIncoming => Wand_OnReadIncoming;
        protected override int ReadMode { get; } = 2;

        public AssignFlexTagWandReader(IAppServices appServices) : base(appServices)
        {
        }

        private async Task Wand_OnReadIncoming(string flexTagNumber)
        {
            if (OnNewReadItem == null)
                return;

            await OnNewReadItem.Invoke(flexTagNumber);
        }
    }

    public class PairEidAndFlexWandReader : WandReader
    {
        /// <summary>
        /// May be null; every call goes through ?.Invoke.
        /// </summary>
        private readonly Action<bool> _setIsLoading;

        public override event NewReadItemDelegate OnNewReadItem;

        protected override Func<string, Task> OnReadIncoming => Wand_OnReadIncoming;
        protected override int ReadMode { get; } = 1;

        public PairEidAndFlexWandReader(IAppServices appServices, Action<bool> setIsLoading) : base(appServices)
        {
            _setIsLoading = setIsLoading;
        }

        private async Task Wand_OnReadIncoming(string data)
        {
            // With no subscriber the read is dropped before any lookup, pairing or beep.
            if (OnNewReadItem == null)
                return;

            // Only the first two parts are used: "A1,B2,C3" pairs A1 with B2, and "A1" alone
            // returns here without beeping or touching loading.
            string[] splittedTags = data.Split(',');

            if (splittedTags.Length < 2) return;

            // Set only after the format check, so a malformed read leaves the loading state
            // unchanged.
            _setIsLoading?.Invoke(true);

            var resultItem = new WandResultReportItem
            {
                EidTagNumber = splittedTags[0],
                FlexTagNumber = splittedTags[1]
            };

            // The animal is found by the EID part only; the flex part is what gets paired to it.
            var animal = await GetSearchEntityByEidTag(resultItem.EidTagNumber);

            if (animal == null)
            {
                resultItem.ErrorMessage = Converters.StaticConverters.TextSourceConverter.GetTranslation("WandError_AnimalNotFound");
                resultItem.HasError = true;
            }
            else
            {
                resultItem.Title = animal.EntityName;
                resultItem.AnimalId = animal.EntityId;
                resultItem.AnimalName = animal.EntityName;

                // An animal with no alias is paired as RenrevelTag, otherwise as RFidTag.
                var pairingType = string.IsNullOrEmpty(animal.EntityAlias) ? EventType.RenrevelTag : EventType.RFidTag;

                // PairTags returns error text, and a null or empty result counts as success on the
                // next line.
                resultItem.ErrorMessage = await PairTags(resultItem.FlexTagNumber, resultItem.AnimalId, pairingType, TagType.Renrevel);

                resultItem.HasError = !string.IsNullOrEmpty(resultItem.ErrorMessage);
            }

            // An error gives three beeps and a success one, so the operator can tell them apart
            // without looking.
            if (resultItem.HasError)
            {
                await WandService.BeepAsync(400, 300, 3, true);
            }
            else
            {
                await WandService.BeepAsync(400, 400, 1, true);
            }

            // Unlike the other two readers, this call is not awaited, so loading is cleared
            // without waiting for the Task the subscribers return.
            OnNewReadItem?.Invoke(resultItem);

            _setIsLoading?.Invoke(false);
        }
    }
}
