/*
 * Drives an autocomplete field. SuggestionsList holds every candidate; each change to it, to
 * SearchTerm, or to ReloadItemsAgain filters, sorts and publishes the matches as a new Suggestions
 * collection. Text and SelectedItem are set by the view or by SelectModel, and each raises its own
 * event. Each filtering pass first clears SelectedItem if Text is empty or no longer equals the
 * selected caption. Animal searches with third-party search support match through GetEnding(5) on
 * names, aliases or captions; all other searches go through SearchHelper.SearchSuggestions with
 * Mode and ShowAllOnEmptyText.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Akavache;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Search;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.Infra
{
    /// <summary>
    /// T is the type of model behind each suggestion; SelectModel compares items by calling Equals
    /// on their models.
    /// </summary>
    public class AutoCompleteSearchModel<T> : MvxNotifyPropertyChanged
    {
        private readonly bool _isAnimals;

        /// <summary>
        /// Resolved when an instance is constructed, so the IoC container must be ready before any
        /// search model is created.
        /// </summary>
        private readonly IBizModelRepository _bizModelRepo = MvvmCross.Mvx.IoCProvider.Resolve<IBizModelRepository>();
        /// <summary>
        /// Assigning SuggestionsList here already runs one filtering pass. _isAnimals is only set
        /// after that pass, so the first pass always goes through SearchHelper.
        /// </summary>
        public AutoCompleteSearchModel(bool isAnimals = false)
        {
            Suggestions = new ObservableCollection<SelectItemModel<T>>();
            SuggestionsList = new List<SelectItemModel<T>>();
            _isAnimals = isAnimals;
        }

        /// <summary>
        /// Receives the filtered and sorted list just before Suggestions is replaced.
        /// </summary>
        public Action<List<SelectItemModel<T>>> OnChangeSuggestionsList { get; set; }
        
        /// <summary>
        /// When null, matches are ordered by Caption instead.
        /// </summary>
        public Func<List<SelectItemModel<T>>, List<SelectItemModel<T>>> SortFunc { get; set; }

        /// <summary>
        /// When a validator is set, a value it rejects is dropped and the old Text stays.
        /// </summary>
        public Func<string, bool> ValidateText { get; set; }

        public SearchMode Mode { get; set; }

        public bool ShowAllOnEmptyText { get; set; }

        private List<SelectItemModel<T>> _suggestionsList;

        public List<SelectItemModel<T>> SuggestionsList
        {
            get => _suggestionsList;
            set
            {
                _suggestionsList = value;
                UpdateSuggestionsList();
            }
        }

        /// <summary>
        /// Works as a trigger: setting it to true refilters once and then puts it back to false
        /// without any notification, so it can be set to true again.
        /// </summary>
        private bool _reloadItemsAgain;

        public bool ReloadItemsAgain
        {
            get => _reloadItemsAgain;
            set
            {
                _reloadItemsAgain = value;
                if (_reloadItemsAgain)
                {
                    UpdateSuggestionsList();
                    _reloadItemsAgain = !_reloadItemsAgain;
                }
            }
        }

        private string _searchTerm;

        public string SearchTerm
        {
            get => _searchTerm;
            set
            {
                _searchTerm = value;
                // An empty term is stored as null, but UpdateSuggestionsList then turns null back
                // into an empty string, so after the refilter the field holds "".
                if (_searchTerm == "")
                    _searchTerm = null;
                RaisePropertyChanged("SearchTerm");
                UpdateSuggestionsList();
            }
        }

        private SelectItemModel<T> _selectedItem;

        public SelectItemModel<T> SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged("SelectedItem");
                // Subscribers are notified on every assignment, even when the same item is
                // assigned again.
                _selectedItemChanged?.Invoke(SelectedItem);
            }
        }

        private ObservableCollection<SelectItemModel<T>> _suggestions;

        public ObservableCollection<SelectItemModel<T>> Suggestions
        {
            get => _suggestions;
            set
            {
                _suggestions = value;
                RaisePropertyChanged("Suggestions");
            }
        }

        private string _text;

        public string Text
        {
            get => _text;
            set
            {
                // With no validator every value is accepted. A rejected value still raises a Text
                // change, so a bound field re-reads the old text and reverts.
                if (ValidateText == null || ValidateText.Invoke(value))
                {
                    _text = value;
                    RaisePropertyChanged("Text");
                    _textChanged?.Invoke(_text);

                }
                else
                    RaisePropertyChanged("Text");
            }
        }

        /// <summary>
        /// Private backing delegate for SelectedItemChanged, which lets Dispose drop every
        /// subscriber in one step.
        /// </summary>
        private event Action<SelectItemModel<T>> _selectedItemChanged;

        public event Action<SelectItemModel<T>> SelectedItemChanged
        {
            add
            {
                _selectedItemChanged += value;
            }

            remove
            {
                _selectedItemChanged -= value;
            }
        }

        private event Action<string> _textChanged;

        public event Action<string> TextChanged
        {
            add
            {
                _textChanged += value;
            }

            remove
            {
                _textChanged -= value;
            }
        }



        /// <summary>
        /// Does nothing while the list is null, e.g. after Dispose.
        /// </summary>
        private void UpdateSuggestionsList()
        {
            if (SuggestionsList == null)
                return;

            //Reset selected element in case the searched term does not match the selected element text
            ResetSelectedItem();

            // Turns a null term into an empty one, so the matching below never receives null.
            _searchTerm = _searchTerm ?? "";

            List<SelectItemModel<T>> suggestionsWithIndex;

            // This branch skips SearchHelper and applies ContainsSearchTerm to every item, so Mode
            // and ShowAllOnEmptyText have no effect here.
            if (_isAnimals && _bizModelRepo.IsThirdPartySearchSupported && SuggestionsList != null)
            {
                suggestionsWithIndex = SuggestionsList.Where(ContainsSearchTerm).ToList();
            }
            else
            {
                suggestionsWithIndex = SearchHelper.SearchSuggestions(_searchTerm, SuggestionsList, Mode, ShowAllOnEmptyText);
            }

            if (SortFunc != null)
            {
                suggestionsWithIndex = SortFunc.Invoke(suggestionsWithIndex);
            }
            else
            {
                suggestionsWithIndex = suggestionsWithIndex.OrderBy((i) => i.Caption).ToList();
            }

            OnChangeSuggestionsList?.Invoke(suggestionsWithIndex);
            // Assigns a new collection instead of editing the old one, so bindings see one
            // Suggestions change per pass.
            Suggestions = new ObservableCollection<SelectItemModel<T>>(suggestionsWithIndex);
        }

        /// <summary>
        /// For a SearchEntity, tries the name first and falls back to the alias only if one is set;
        /// other models are matched by caption. The match uses case-sensitive string Contains, so
        /// with an empty term every item matches.
        /// </summary>
        private bool ContainsSearchTerm(SelectItemModel<T> item)
        {
            if (item.Model is SearchEntity entity)
            {
                var contains = entity.EntityName.GetEnding(5).Contains(_searchTerm);
                if (!contains && !string.IsNullOrEmpty(entity.EntityAlias))
                    contains = entity.EntityAlias.GetEnding(5).Contains(_searchTerm);
                return contains;
            }

            return item.Caption.GetEnding(5).Contains(_searchTerm);
        }

        private void ResetSelectedItem()
        {
            // Clears the selection when Text is empty, or when an item is selected and its caption
            // differs from Text; e.g. Text "Cow 12" with selected caption "Cow 1" clears it.
            if (string.IsNullOrEmpty(_text) || (!string.IsNullOrEmpty(_text) && SelectedItem != null && SelectedItem.Caption != _text))
            {
                SelectedItem = null;
            }
        }

        public void SelectModel(T model)
        {
            // Picks the first item whose Model equals the given model, or null if none does. Text
            // follows the caption, so a miss sets Text to null, which still goes through
            // ValidateText.
            SelectedItem = SuggestionsList.FirstOrDefault(m => m.Model.Equals(model));
            Text = SelectedItem?.Caption;
        }

        public void SelectModel(Func<T, bool> selector)
        {
            SelectedItem = SuggestionsList.FirstOrDefault(m => selector(m.Model));
            Text = SelectedItem?.Caption;
        }

        /// <summary>
        /// Drops the events first, so the final SelectedItem = null notifies no one. After this
        /// call filtering returns early, and SelectModel has no list to search.
        /// </summary>
        public void Dispose()
        {
            _selectedItemChanged = null;
            _textChanged = null;
            SuggestionsList.Clear();
            SuggestionsList = null;
            Suggestions.Clear();
            Suggestions = null;
            SelectedItem = null;
            ValidateText = null;
        }

        /// <summary>
        /// Clears the selection and the text, then the empty SearchTerm triggers a refilter. If
        /// ValidateText rejects an empty string, the old Text stays.
        /// </summary>
        public void Reset()
        {
            SelectedItem = null;
            Text = "";
            SearchTerm = "";
        }
    }
}
