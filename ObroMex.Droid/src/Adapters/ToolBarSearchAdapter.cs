/*
 * Fills toolbar search suggestion rows from a separately held list of search entities rather than
 * from the cursor. SetCurrentItems and SetSearchTerm only store their values, so changes show up
 * on the next GetView pass. Each row gets the entity's title styled against the term, an icon
 * looked up from the entity type, and connector lines chosen by the row's position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Search;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.Utiles;
using Java.Lang;
using Orientation = Android.Widget.Orientation;

namespace ObroMex.Droid.Adapters
{
    public class ToolBarSearchAdapter : Android.Support.V4.Widget.SimpleCursorAdapter
    {
        private List<SearchEntity> _items;
        private Activity _context;
        private int _layout;
        private string _searchTerm;

        public ToolBarSearchAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        /// <summary>
        /// The context must be an Activity, since the cast throws otherwise; its inflater builds
        /// new rows. The items list is kept by reference, not copied.
        /// </summary>
        public ToolBarSearchAdapter(Context context, int layout, ICursor cValue, List<SearchEntity> items,
            string[] from, int[] toValue, int flags) : base(context, layout, cValue, from, toValue, flags)
        {
            _items = items;
            _context = (Activity)context;
            _layout = layout;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
                convertView = _context.LayoutInflater.Inflate(_layout, null);
            var nameText = convertView.FindViewById<CustomTextView>(Resource.Id.custom_search_item_name_text);
            var imageView = convertView.FindViewById<ImageView>(Resource.Id.custom_search_item_entity_type_image);
            var upLine = convertView.FindViewById<View>(Resource.Id.custom_search_item_up_line);
            var downLine = convertView.FindViewById<View>(Resource.Id.custom_search_item_down_line);

            // Both lines are reset to visible first because a recycled convertView may still carry
            // lines hidden for an earlier position.
            upLine.Visibility = ViewStates.Visible;
            downLine.Visibility = ViewStates.Visible;

            if (!_items.IsNullOrEmpty() && _items.Count > position)
            {
                var entity = _items[position];
                nameText.Text = entity?.DisplayTitle;
                nameText.ApplayTextStyle(_searchTerm);
                SetImageView(imageView, entity);
            }

            // For three items: row 0 shows both lines, row 1 only the up line, and row 2 neither.
            // A single item keeps only its down line.
            if (position == _items.Count - 1)
            {
                upLine.Visibility = ViewStates.Gone;
            }

            if (position > 0)
            {
                downLine.Visibility = ViewStates.Gone;
            }

            return convertView;
        }

        private void SetImageView(ImageView imageView,SearchEntity entity)
        {
            if (imageView == null || entity == null)
            {
                return;
            }

            // An empty icon name leaves the view's current drawable in place, while a name that
            // resolves to identifier 0 clears it.
            var iconName = Core.Helpers.SearchHelper.GetIconForEntity(entity.EntityType);
            if (!string.IsNullOrEmpty(iconName))
            {
                var drawableIdentifier = AppThemeUtil.GetIconIdentifier(iconName);
                if (drawableIdentifier == 0)
                {
                    imageView.SetImageDrawable(null);
                    return;
                }
                imageView.SetImageResource(drawableIdentifier);
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public void SetCurrentItems(List<SearchEntity> items)
        {
            _items = items;
        }

        /// <summary>
        /// Clears the stored list in place, which also empties the list the caller handed to the
        /// constructor or SetCurrentItems.
        /// </summary>
        public void ClearItemSource()
        {
            if (!_items.IsNullOrEmpty())
            {
                _items.Clear();
            }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when position is outside the list.
        /// </summary>
        public SearchEntity GetItemFromPosition(int position)
        {
            return _items[position];
        }

        public void SetSearchTerm(string searchTerm)
        {
            _searchTerm = searchTerm;
        }
    }
}
