using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports.Enums;

namespace ObroMex.Core.ViewModels.Setup.Filters.FilterDailogs
{
    /// <summary>
    /// Implemented from <see cref="BaseFilterDailogViewModel"/> to enable displaying searchable options in filter dailog.
    /// </summary>
    public class FilterDailogSearchViewModel : BaseFilterDailogViewModel
    {
        /// <summary>
        /// Overridden from base class, indicates that this ViewModel to to search.
        /// </summary>
        /// <returns>Search filter type.</returns>
        public override FilterType PropertyType => FilterType.Search;
        /// <summary>
        /// Initializes this filter view model.
        /// </summary>
        /// <param name="items">List of searchable items.</param>
        /// <param name="isAnimals">Indicates whether animals are filtered or regular items.</param>
        public void InitSearch(List<string> items, bool isAnimals)
        {
            // The existing SearchModel is reused across calls, so isAnimals only takes effect on
            // the first call.
            if (SearchModel == null)
            {
                SearchModel = new AutoCompleteSearchModel<string>(isAnimals);
            }

            SearchModel.Mode = SearchMode.StartWith;
            SearchModel.SelectedItem = null;
            SearchModel.Text = null;
            // The handler is removed before it is added so that repeated InitSearch calls never
            // attach it twice.
            SearchModel.TextChanged -= SearchModel_TextChanged;
            SearchModel.TextChanged += SearchModel_TextChanged;
            // Selection and text are reset before new suggestions are set, so any earlier search
            // does not carry over.
            SearchModel.SuggestionsList = SearchHelper.GetSearchSuggestions(items, s => s.ToString());
        }

        private void SearchModel_TextChanged(string obj)
        {
            if(SearchModel == null)
            {
                return;
            }
            // Typed text is copied into SearchTerm, which drives the suggestion search.
            SearchModel.SearchTerm = obj;
        }

        private AutoCompleteSearchModel<string> _searchModel;
        /// <summary>
        /// Autocomplete model which provides capability to have a text input in which suggestions are provided for the user.
        /// </summary>
        public AutoCompleteSearchModel<string> SearchModel
        {
            get => _searchModel;
            set
            {
                _searchModel = value;
                RaisePropertyChanged(nameof(SearchModel));
            }
        }

        /// <summary>
        /// It collects <see cref="OverLayerElementBase.DisplayKey"/> and <see cref="OverLayerElementBase.DisplayValue"/> and <see cref="OverLayerElementBase.SelectedKeys"/>
        /// and finally saves them in base class.
        /// </summary>
        public override void OnSave()
        {
            var key = new StringBuilder();
            var value = new StringBuilder();
            var tempKeys = new List<string>();

            var text = SearchModel?.Text;
            // Empty or null text gives no key and empty display strings. Non-empty text becomes
            // the key in single quotes and is shown as is.
            if (!string.IsNullOrEmpty(text))
            {
                tempKeys.Add(text);
                key.Append("'" + text + "'");
                value.Append((text ?? ""));
            }

            SelectedKeys = tempKeys;
            DisplayKey = key.ToString();
            DisplayValue = value.ToString();
            base.OnSave();
        }

        /// <summary>
        /// Overridden from base class where releases necessary data. Called by framework when ViewModel is destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            if(SearchModel != null)
            {
                // The model is disposed before the handler is removed. The SearchModel reference
                // itself is kept.
                SearchModel.Dispose();
                SearchModel.TextChanged -= SearchModel_TextChanged;
            }
        }
    }
}
