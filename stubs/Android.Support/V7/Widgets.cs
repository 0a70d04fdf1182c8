// Stand-in for the Android support library's AppCompat widgets (Android.Support.V7.Widget): toolbar, search
// view and recycler view hold their state; the recycler lays out all rows from its adapter on a posted pass.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Title { get; set; }
        public int ContentInsetStartWithNavigation { get; set; } = 72;
        public Drawable NavigationIcon { get; private set; }

        public void SetNavigationIcon(int resId) => NavigationIcon = Drawable.FromResource(resId);
    }

    // Children as in the support library: search button, hint icon, query text (search_src_text), close, go and voice buttons;
    // their ids are looked up by name in the app's resources.
    public class SearchView : LinearLayout
    {
        readonly SearchAutoComplete _query;
        IOnSuggestionListener _suggestions;

        public SearchView(Context context) : base(context)
        {
            foreach (var name in new[] { "search_button", "search_mag_icon", "search_src_text", "search_close_btn", "search_go_btn", "search_voice_btn" })
            {
                var id = context.Resources.GetIdentifier(name, "id", context.PackageName);
                Android.Views.View child = name == "search_src_text" ? _query = new SearchAutoComplete(context) : new AppCompatImageView(context);
                child.Id = id == 0 ? -1 : id;
                AddView(child);
            }
            _query.TextChanged += (s, e) => QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, _query.Text));
            _query.ItemClick += (s, e) => _suggestions?.OnSuggestionClick(e.Position);
        }

        /// <summary>
        /// The attributes are ignored here, unlike the support library, which applies them from the
        /// layout XML.
        /// </summary>
        public SearchView(Context context, IAttributeSet attrs) : this(context)
        {
        }

        protected SearchView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string QueryHint
        {
            get => _query.Hint;
            set => _query.Hint = value;
        }

        public string Query => _query.Text;

        public Android.Support.V4.Widget.CursorAdapter SuggestionsAdapter
        {
            get => _query.Adapter as Android.Support.V4.Widget.CursorAdapter;
            set => _query.Adapter = value;
        }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public void SetOnSuggestionListener(IOnSuggestionListener listener) => _suggestions = listener;

        public class SearchAutoComplete : AutoCompleteTextView
        {
            public SearchAutoComplete(Context context) : base(context)
            {
            }

            protected SearchAutoComplete(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            // The search box keeps what was typed when a suggestion is chosen.
            protected override void ReplaceText(Java.Lang.ICharSequence text)
            {
            }
        }

        public interface IOnSuggestionListener
        {
            bool OnSuggestionClick(int position);
            bool OnSuggestionSelect(int position);
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }
            public string NewText { get; }
        }
    }

    /// <summary>
    /// Every adapter row gets a bound, attached holder here, whereas the support library binds only
    /// the rows that fit on screen and rebinds them as the list scrolls.
    /// </summary>
    public class RecyclerView : ViewGroup
    {
        readonly RecycledViewPool _pool = new RecycledViewPool();
        readonly List<ViewHolder> _holders = new List<ViewHolder>();
        Adapter _adapter;
        LayoutManager _layout;
        bool _layoutPending;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Adapter GetAdapter() => _adapter;

        public virtual void SetAdapter(Adapter adapter)
        {
            _adapter?.Detach(this);
            Clear();
            _adapter = adapter;
            adapter?.Attach(this);
            RequestRows();
        }

        public LayoutManager GetLayoutManager() => _layout;

        public void SetLayoutManager(LayoutManager layout)
        {
            _layout = layout;
            RequestRows();
        }

        public RecycledViewPool GetRecycledViewPool() => _pool;

        void Clear()
        {
            foreach (var holder in _holders)
            {
                RemoveView(holder.ItemView);
                _adapter?.OnViewDetachedFromWindow(holder);
                _pool.PutRecycledView(holder);
            }
            _holders.Clear();
        }

        internal void RequestRows()
        {
            if (_layoutPending)
                return;
            _layoutPending = true;
            Android.App.Application.Post(() =>
            {
                _layoutPending = false;
                Clear();
                if (_adapter == null || _layout == null)
                    return;
                for (int i = 0; i < _adapter.ItemCount; i++)
                {
                    var type = _adapter.GetItemViewType(i);
                    var holder = _pool.GetRecycledView(type) ?? _adapter.OnCreateViewHolder(this, type);
                    holder.ItemViewType = type;
                    holder.Position = i;
                    _adapter.OnBindViewHolder(holder, i);
                    if (holder.ItemView.Parent is ViewGroup p)
                        p.RemoveView(holder.ItemView);
                    _holders.Add(holder);
                    AddView(holder.ItemView);
                    _adapter.OnViewAttachedToWindow(holder);
                }
            });
        }

        public abstract class Adapter : Java.Lang.Object
        {
            readonly List<RecyclerView> _views = new List<RecyclerView>();

            protected Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;

            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder)
            {
            }

            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder)
            {
            }

            public void NotifyDataSetChanged() => _views.ForEach(v => v.RequestRows());

            internal void Attach(RecyclerView view) => _views.Add(view);
            internal void Detach(RecyclerView view) => _views.Remove(view);
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(Android.Views.View itemView)
            {
                ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView));
            }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public Android.Views.View ItemView { get; }
            public int ItemViewType { get; internal set; }
            internal int Position { get; set; } = -1;
            public int AdapterPosition => Position;
            public int LayoutPosition => Position;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }

        public class RecycledViewPool : Java.Lang.Object
        {
            /// <summary>
            /// This pool keeps any number of holders per view type; the support library's pool
            /// keeps five per type unless told otherwise.
            /// </summary>
            readonly List<ViewHolder> _scrap = new List<ViewHolder>();

            public void Clear() => _scrap.Clear();
            public void PutRecycledView(ViewHolder scrap) => _scrap.Add(scrap);

            public ViewHolder GetRecycledView(int viewType)
            {
                var holder = _scrap.FirstOrDefault(h => h.ItemViewType == viewType);
                _scrap.Remove(holder);
                return holder;
            }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        /// <summary>
        /// Orientation stays 0 here, which is HORIZONTAL in the support library, though its
        /// one-argument constructor lays rows out vertically.
        /// </summary>
        public LinearLayoutManager(Context context)
        {
        }

        /// <summary>
        /// reverseLayout is ignored here, while the support library lays rows out from the end when
        /// it is true.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
        }

        public int Orientation { get; }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context)
        {
        }

        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AppCompatButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AppCompatButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class AppCompatCheckBox : CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context)
        {
        }

        public AppCompatCheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AppCompatCheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AppCompatCheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class AppCompatRadioButton : RadioButton
    {
        public AppCompatRadioButton(Context context) : base(context)
        {
        }

        public AppCompatRadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AppCompatRadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context)
        {
        }

        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AppCompatImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AppCompatImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class AppCompatImageButton : ImageView
    {
        public AppCompatImageButton(Context context) : base(context)
        {
            Clickable = Focusable = true;
        }

        public AppCompatImageButton(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public AppCompatImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        protected AppCompatImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class AppCompatSpinner : Spinner
    {
        public AppCompatSpinner(Context context) : base(context)
        {
        }

        public AppCompatSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AppCompatSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AppCompatSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class AppCompatDrawableManager : Java.Lang.Object
    {
        static readonly AppCompatDrawableManager _instance = new AppCompatDrawableManager();

        public static AppCompatDrawableManager Get() => _instance;
        public Drawable GetDrawable(Context context, int resId) => Drawable.FromResource(resId);
    }
}

namespace Android.Support.V7.Widget.Helper
{
    // Only imported by the app (no members used): the namespace has to exist.
    internal static class NamespaceAnchor
    {
    }
}

namespace Android.Support.V7.AppCompat
{
    // Only imported by the app (no members used): the namespace has to exist.
    internal static class NamespaceAnchor
    {
    }
}
