/*
 * Adapts a SearchView suggestion listener to a .NET callback. The tapped suggestion's position is
 * passed to the supplied action, and neither event is reported as handled.
 */
using System;
using Android.Support.V7.Widget;
using Java.Lang;

namespace ObroMex.Droid.Listener
{
    public class SearchSuggestionListener : Java.Lang.Object, SearchView.IOnSuggestionListener
    {
        public Action<int> SuggestionClickAction { get; set; }

        public SearchSuggestionListener(Action<int> suggestionClickAction)
        {
            SuggestionClickAction = suggestionClickAction;
        }

        public bool OnSuggestionClick(int position)
        {
            SuggestionClickAction?.Invoke(position);
            // Returning false leaves the SearchView's default suggestion handling in place after
            // the callback has run.
            return false;
        }

        public bool OnSuggestionSelect(int position)
        {
            return false;
        }
    }
}
