/*
 * Adds a new sire, or renames and renumbers an existing one, through the data service. Initialize
 * fetches every sire into a local list. If JsonParams holds text, it treats that text as the sire
 * to edit and prefills the name and number; otherwise the page is in add mode. The save rule
 * depends on the mode. Save calls EditSire or AddNewSire and keeps the local list in step on
 * success. It closes the page only when the response carried no error.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Messages;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.ViewModels;
using Newtonsoft.Json;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class NewSireViewModel : ActionBaseViewModel
    {
        private bool _isUpdate;

        /// <summary>
        /// The sire being edited. It is set only in update mode, and Save writes the new name and
        /// number into this object before sending it.
        /// </summary>
        private SireModel _originalSire;

        /// <summary>
        /// A local list of every sire. It is updated after a successful edit or add.
        /// </summary>
        private List<SireModel> _sireList;

        private string _startTime;

        private string _sireName;

        private string _sireNumber;

        public override async Task Initialize()
        {
            try
            {
                await base.Initialize();
                var result = await AppServices.DataService.GetAllSireLists();
                // A null Data or Result falls back to an empty list, so the later FirstOrDefault
                // and Add calls never run on null.
                _sireList = result.Data?.Result ?? new List<SireModel>();
                IsLoading = true;
                string eventName;
                // A null NavigationParameter or blank JsonParams selects add mode.
                if (!string.IsNullOrWhiteSpace(NavigationParameter?.JsonParams))
                {
                    _originalSire = JsonConvert.DeserializeObject<SireModel>(NavigationParameter.JsonParams);
                    eventName = TextSource["EventActionView_EditBull"];
                    SireName = _originalSire.Name;
                    SireNumber = _originalSire.Number;
                    // The SireName and SireNumber setters above ran while _isUpdate could still be
                    // false, so they applied the add rule. The ValidSaveButton call at the end
                    // recomputes with the final mode.
                    _isUpdate = true;
                }
                else
                {
                    eventName = TextSource["EventActionView_AddNewBull"];
                    _isUpdate = false;
                }

                EventAction = new EventActionModel()
                {
                    EventName = eventName,
                };

                StartTime = NavigationParameter?.StringValue;
                ValidSaveButton();
            }
            catch (System.Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public string StartTime
        {
            get => _startTime;
            set => SetProperty(ref _startTime, value);
        }
        public string SireName
        {
            get => _sireName;
            set
            {
                SetProperty(ref _sireName, value);
                ValidSaveButton();
            }
        }
        public string SireNumber
        {
            get => _sireNumber;
            set
            {
                SetProperty(ref _sireNumber, value);
                ValidSaveButton();
            }
        }

        protected override void ValidSaveButton()
        {
            if (_isUpdate)
            {
                // Edit mode enables save when either value differs from the original. For example,
                // with an original number "1", typing "2" enables save and typing "1" again
                // disables it.
                IsSaveButtonEnabled = _originalSire.Name != SireName || _originalSire.Number != SireNumber;
            }
            else
            {
                // Add mode needs both fields non-empty. A value made only of spaces still counts
                // as filled.
                IsSaveButtonEnabled = !string.IsNullOrEmpty(SireName) && !string.IsNullOrEmpty(SireNumber);

            }
        }
        protected override async Task OnSaveCommand()
        {
            try
            {
                IsLoading = true;
                if (_isUpdate)
                {
                    // The new values are written into the original object first, so this is the
                    // object that EditSire receives.
                    _originalSire.Name = _sireName;
                    _originalSire.Number = _sireNumber;
                    var res = await AppServices.DataService.EditSire(_originalSire);
                    HandleRespone(res);
                    // _originalSire was deserialized from JSON, so it is a separate object from
                    // the list entries. The entry with the same Id is updated only when the edit
                    // returned no error.
                    var sire = _sireList.FirstOrDefault(s => s.Id == _originalSire.Id);
                    if (!HasError && sire != null)
                    {
                        sire.Name = _sireName;
                        sire.Number = _sireNumber;

                    }

                }
                else
                {
                    var sire = new SireModel()
                    {
                        Number = SireNumber,
                        Name = SireName
                    };
                    var res = await AppServices.DataService.AddNewSire(sire);
                    HandleRespone(res);
                    // On success, the returned sire is added to the local list and also stored as
                    // the cache's temporary object.
                    if (!res.HasError && res.HasData)
                    {
                        _sireList.Add(res.Data);
                        AppServices.CacheService.GetTempObject = res.Data;

                    }
                }        
            }
            finally
            {
                IsLoading = false;
                if (!HasError)
                {
                    AppServices.ApplicationProvider.HideKeyBoard();
                    await AppServices.NavigationService.CloseViewModel(this);
                }
            }
        }

        private void HandleRespone(WebResult<SireModel> res)
        {
            // HasError is reset on each call, and a null response counts as success. Any error
            // response shows the duplicate-name text, not only a real duplicate.
            HasError = false;
            if (res != null && res.HasError)
            {
                HasError = true;
                ErrorMessage = TextSource["Event_Error_BullWithSameNameExists"];
                return;
            }

        }

        /// <summary>
        /// Nothing is refreshed or loaded for this page, so these overrides do nothing.
        /// </summary>
        protected override void RaiseRefreshMessage() { }
        protected override async Task OnGoBackCommand()
        {
            await base.OnGoBackCommand();
        }

        protected override void SetMetaData<T>(T res) { }
    }      
}
