/*
 * Filtering and list-building helpers for search boxes and pick lists. Caption filters compare
 * upper-cased text. Entity search lower-cases the term and matches name prefixes or the first run
 * of digits in a name or alias, capping each match list at 100 items. The list builders wrap
 * models into select items numbered from zero in enumeration order, and GetIconForEntity maps
 * entity types to icon names.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Search;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObroMex.Core.Infra.ExtensionMethods;
using MvvmCross;

namespace ObroMex.Core.Helpers
{
    public static class SearchHelper
    {
        /// <summary>
        /// Case-insensitive substring match. An empty or null term gives an empty list, and null
        /// entries count as empty text.
        /// </summary>
        public static List<string> SearchSuggestions(string term, List<string> suggestionsList)
        {
            if (string.IsNullOrEmpty(term))
            {
                return new List<string>();
            }

            return suggestionsList.Where(i => (i ?? "").ToUpper().Contains(term.ToUpper())).ToList();
        }

        public static List<SelectItemModel<T>> SearchSuggestions<T>(string term,
            List<SelectItemModel<T>> suggestionsList, SearchMode mode, bool showAllOnEmptyText)
        {
            // A null list is treated as empty, so the filters below never see null.
            suggestionsList = suggestionsList ?? new List<SelectItemModel<T>>();
            List<SelectItemModel<T>> searchSuggestions;
            if (string.IsNullOrEmpty(term))
            {
                // With showAllOnEmptyText the caller's own list instance is returned, not a copy.
                searchSuggestions = showAllOnEmptyText ? suggestionsList : new List<SelectItemModel<T>>();
            }
            else if (mode == SearchMode.Contains)
            {
                searchSuggestions = suggestionsList.Where(i => (i.Caption ?? "").ToUpper().Contains(term.ToUpper()))
                    .ToList();
            }
            else
            {
                // Any mode other than Contains only matches captions that begin with the term.
                searchSuggestions = suggestionsList
                    .Where(i => (i.Caption ?? "").ToUpper().StartsWith(term.ToUpper(), StringComparison.Ordinal))
                    .ToList();
            }

            return searchSuggestions;
        }

        /// <summary>
        /// Captions come from getCaption. Index is a counter captured by the lambda and advanced as
        /// ToList enumerates, so items get 0, 1, 2… in input order. A null source gives an empty
        /// list.
        /// </summary>
        public static List<SelectItemModel<T>> GetSearchSuggestions<T>(this IEnumerable<T> list, Func<T, string> getCaption)
        {
            if (list == null)
            {
                return new List<SelectItemModel<T>>();
            }

            var index = 0;
            return list.Select(s => new SelectItemModel<T>
            {
                Caption = getCaption.Invoke(s),
                Index = index++,
                Model = s
            }).ToList();
        }

        /// <summary>
        /// Builds the same select items as GetSearchSuggestions.
        /// </summary>
        public static List<SelectItemModel<T>> GetSelectItemsSource<T>(this IEnumerable<T> list, Func<T, string> getCaption)
        {
            if (list == null)
            {
                return new List<SelectItemModel<T>>();
            }

            var index = 0;
            return list.Select(s => new SelectItemModel<T>
            {
                Caption = getCaption.Invoke(s),
                Index = index++,
                Model = s
            }).ToList();
        }

        /// <summary>
        /// Works like GetSelectItemsSource, with every item also starting in
        /// unselectedItemTextColor.
        /// </summary>
        public static List<SelectItemExtendedModel<T>> GetExtendedSelectItemsSource<T>(IEnumerable<T> list,
            Func<T, string> getCaption, string unselectedItemTextColor)
        {
            if (list == null)
            {
                return new List<SelectItemExtendedModel<T>>();
            }

            var index = 0;
            return list.Select(s => new SelectItemExtendedModel<T>
            {
                Caption = getCaption.Invoke(s),
                Index = index++,
                TextColor = unselectedItemTextColor,
                Model = s
            }).ToList();
        }

        /// <summary>
        /// Combines three match lists in this order: animals whose GetEnding(5) name text contains
        /// the raw search text (case-sensitive), entities of any type whose alias digits start with
        /// the term, and matching groups. An entity that passes more than one filter appears more
        /// than once.
        /// </summary>
        public static List<SearchEntity> GetRelevantEntitiesForThirdParty(List<SearchEntity> items, string searchText)
        {
            searchText = searchText ?? string.Empty;
            var searchTerm = searchText.ToLower();

            var groups = items.Where(i => i.EntityType == EntityTypes.Group).ToList();
            groups = GetRelevantEntities(groups, searchText);

            // Only the first run of digits in the alias is compared: alias "A-0123x" gives "0123",
            // which matches term "01". An alias with no digits matches only an empty term.
            var animals = items
                .Where(s => Regex.Match(s.EntityAlias ?? string.Empty, @"\d+")
                                .Value.ToLower().StartsWith(searchTerm ?? string.Empty, StringComparison.Ordinal))
                .Take(100).ToList();

            var tagAnimals = items.Where(i => i.IsAnimal && i.EntityName.GetEnding(5).Contains(searchText))
                .ToList();
            tagAnimals.AddRange(animals);
            tagAnimals.AddRange(groups);
            return tagAnimals;
        }

        /// <summary>
        /// An entity matches when its name starts with the term, or when the first digit run of its
        /// name or alias does. Both sides are lower-cased before comparing. An empty term matches
        /// every entity with a non-empty name or alias, up to 100.
        /// </summary>
        public static List<SearchEntity> GetRelevantEntities(List<SearchEntity> items, string searchText)
        {
            var term = searchText.ToLower();
            var result = items.Where(s =>
                    !string.IsNullOrEmpty(s.EntityName) && (s.EntityName.ToLower().StartsWith(term, StringComparison.Ordinal) ||
                                                            Regex.Match(s.EntityName, @"\d+")
                                                                .Value.ToLower()
                                                                .StartsWith(term, StringComparison.Ordinal)) ||
                    !string.IsNullOrEmpty(s.EntityAlias) && Regex.Match(s.EntityAlias, @"\d+").Value.ToLower()
                        .StartsWith(term, StringComparison.Ordinal))
                .Take(100).ToList();
            return result;
        }

        /// <summary>
        /// Collector, General and None have no icon and return null without logging. Any other
        /// unlisted value also returns null and is logged.
        /// </summary>
        public static string GetIconForEntity(EntityTypes entityTypes)
        {
            switch (entityTypes)
            {
                case EntityTypes.Cow:
                    return "cow";
                case EntityTypes.Male:
                case EntityTypes.YoungStock:
                    return "male";
                case EntityTypes.Group:
                    return "group";
                case EntityTypes.Branch:
                    return "farm";
                case EntityTypes.Tag:
                    return "tag_assign";
                case EntityTypes.Collector:
                case EntityTypes.General:
                case EntityTypes.None:
                    return null;
                default:
                    AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak(
                        $"Missing icon for entityTypes, {entityTypes}");
                    return null;
            }
        }
    }
}
