/*
 * Loads, shows and saves an animal's editable detail fields, calling finishing or standard
 * endpoints based on the parent card's IsFinishingEntity. GetCowDetails fetches the values and
 * metadata together and passes both to BuildProperties, which turns each JSON detail into a
 * property wrapper grouped by category. Each wrapper gets SaveDetails as its save callback. That
 * callback sends the one detail, refreshes the parent card and rebuilds Groups from the edit
 * response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Details;
using ObroMex.Core.Models.Requests;
using ObroMex.Core.Services;
using ObroMex.Core.ViewModels.Properties;
using Plugin.Connectivity;

namespace ObroMex.Core.ViewModels.Cards.CowCard
{
    public class CowDetailsViewModel : BaseViewModel<Models.Infra.InitParams>
    {
        private readonly CowCardViewModel _cowCardViewModel;

        private bool _disabledView;

        private List<DetailWrapper> _groups;

        public CowDetailsViewModel(CowCardViewModel cowCardViewModel)
        {
            _cowCardViewModel = cowCardViewModel;
        }

        public bool DisabledView
        {
            get => _disabledView;
            set => SetProperty(ref _disabledView, value);
        }

        public List<DetailWrapper> Groups
        {
            get => _groups;
            set => SetProperty(ref _groups, value);
        }

        public async Task GetCowDetails()
        {
            try
            {
                IsLoading = true;

                // Groups is reset before the requests, so a failure leaves an empty list and the
                // finally block disables the view.
                Groups = new List<DetailWrapper>();

                var tasks = new List<Task>();

                var cowDetailsMetadataTask = _cowCardViewModel.IsFinishingEntity
                        ? AppServices.DataService.GetFinishingAnimalDetailsMetaData(_cowCardViewModel.EntityId)
                        : AppServices.DataService.GetAnimalDetailsMetaData(_cowCardViewModel.EntityId);

                var cowDetailsTask = _cowCardViewModel.IsFinishingEntity
                    ? AppServices.DataService.GetFinishingAnimalDetails(_cowCardViewModel.EntityId)
                    : AppServices.DataService.GetAnimalDetails(_cowCardViewModel.EntityId);

                tasks.Add(cowDetailsMetadataTask);
                tasks.Add(cowDetailsTask);
                // Both requests run concurrently. Because of ConfigureAwait(false), the code after
                // this await may run off the original synchronization context.
                await Task.WhenAll(tasks).ConfigureAwait(false);

                // Groups are built only when both calls returned data without error, and any other
                // outcome leaves the list empty.
                if (cowDetailsMetadataTask.Result.HasData
                    && !cowDetailsMetadataTask.Result.HasError
                    && cowDetailsTask.Result.HasData
                    && !cowDetailsTask.Result.HasError)
                {
                    Groups = BuildProperties(cowDetailsTask.Result.Data?.Details, SaveDetails, cowDetailsMetadataTask.Result.Data);
                }
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                DisabledView = Groups.IsNullOrEmpty();
                IsLoading = false;
            }
        }

        private void SaveDetails(PropertyWrapperBase property)
        {
            // This synchronous wrapper lets the save be passed to each property as an Action, and
            // the save itself runs without being awaited.
            SaveDetailsAsync(property).SafeFireAndForget();
        }

        private async Task SaveDetailsAsync(PropertyWrapperBase property)
        {
            try
            {
                AppServices.ApplicationProvider.HideKeyBoard();

                IsLoading = true;

                // With no connection nothing is sent, but the finally block still runs the
                // property's cancel command.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    AppServices.NotifyUserProvider.ShowError(TextSource["General_Failed"], TextSource["NewtWorkErrorView_NoInternet"]);
                    return;
                }

                var request = new AnimalDetailsRequest
                {
                    Details = new List<Models.Details.AnimalDetailModel>
                    {
                        property.Detail
                    }
                };

                var detailsResult = _cowCardViewModel.IsFinishingEntity
                       ? await AppServices.DataService.EditFinishingAnimalDetails(_cowCardViewModel.EntityId, request)
                       : await AppServices.DataService.EditAnimalDetails(_cowCardViewModel.EntityId, request);

                // The event is tracked before the result is checked, so failed edits are tracked
                // too.
                AppServices.AnalyticBizModelProvider.TrackEvent("cow_edit_details", property.Key, _cowCardViewModel.IsFinishingEntity);

                if (!detailsResult.SucessWithData)
                {
                    ErrorHelper.ShowCowDetailsError(detailsResult.ErrorMessage, property.DisplayTitle);
                    return;
                }

                // Fresh metadata is fetched after a successful edit, and the rebuilt groups pair
                // it with the details returned by the edit call.
                var metadataResult = _cowCardViewModel.IsFinishingEntity
                    ? await AppServices.DataService.GetFinishingAnimalDetailsMetaData(_cowCardViewModel.EntityId)
                    : await AppServices.DataService.GetAnimalDetailsMetaData(_cowCardViewModel.EntityId);

                if (metadataResult.HasError)
                {
                    AppServices.NotifyUserProvider.ShowError(TextSource["General_EditDetailsErrorTitle"], metadataResult.ErrorMessage);
                    return;
                }

                await _cowCardViewModel.GetEntityInfo();

                AppServices.NotifyUserProvider.ShowDone();

                Groups = BuildProperties(detailsResult?.Data?.Details, SaveDetails, metadataResult?.Data);
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsLoading = false;

                // This runs on every path, including early returns and exceptions.
                property.CancelCommand.Execute(null);
            }
        }

        /// <summary>
        /// Null details give an empty list. Each JSON object is converted in its own parallel
        /// iteration and written to its own array slot, so input order is kept without locking.
        /// Null conversions are skipped, and grouping keeps first-seen category order: categories
        /// A, B, A give group A with items one and three, then group B with item two.
        /// </summary>
        public List<DetailWrapper> BuildProperties(IEnumerable<Newtonsoft.Json.Linq.JObject> details, Action<PropertyWrapperBase> saveDetails, AnimalInfoMetaDataModel detailsMetaData)
        {
            var dataCount = details?.Count() ?? 0;

            var properties = new PropertyWrapperBase[dataCount];

            if (details != null)
            {
                var arrDetails = details.ToArray();
                System.Threading.Tasks.Parallel.For(0, dataCount,
                    i =>
                {
                    var p = DetailsHelper.ConvertPropertyWrapper(arrDetails[i], saveDetails, detailsMetaData);
                    properties[i] = p;
                });

                // For view-only users, every converted property is set to not editable.
                if (IsViewOnlyUser)
                {
                    System.Threading.Tasks.Parallel.For(0, dataCount,
                        i =>
                    {
                        if (properties[i] != null)
                        {
                            properties[i].IsEditable = false;
                        }
                    });
                }
            }

            var results = from d in properties
                          where d != null
                          group d by d.Detail.Category into g
                          select new DetailWrapper
                          {
                              Category = g.Key,
                              Rows = g.ToList()
                          };

            return results.ToList();
        }
    }
}
