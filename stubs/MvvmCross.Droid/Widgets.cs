// Stand-in for MvvmCross's Android bindable views (lists, spinners, templated controls, the swipe-refresh layout): only the members ObroMex calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    // Shared by the adapter views below: a replacing adapter keeps the items and templates of the one it replaces.
    internal static class MvxAdapterViews
    {
        public static IMvxAdapter Carry(IMvxAdapter from, IMvxAdapter to)
        {
            if (from != null && to != null && !ReferenceEquals(from, to))
            {
                // A template id or items source the new adapter already has is kept here.
                // MvvmCross's adapter views instead copy the old adapter's items source and
                // template over the new one.
                to.ItemTemplateId = to.ItemTemplateId != 0 ? to.ItemTemplateId : from.ItemTemplateId;
                to.DropDownItemTemplateId = to.DropDownItemTemplateId != 0 ? to.DropDownItemTemplateId : from.DropDownItemTemplateId;
                to.ItemsSource = to.ItemsSource ?? from.ItemsSource;
            }

            return to;
        }

        public static void Execute(ICommand command, IMvxAdapter adapter, int position)
        {
            var item = adapter?.GetRawItem(position);
            if (command != null && command.CanExecute(item))
            {
                command.Execute(item);
            }
        }
    }

    public class MvxListView : ListView
    {
        public MvxListView(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context))
        {
        }

        public MvxListView(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
        {
            if (adapter != null)
            {
                adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
                Adapter = adapter;
            }

            base.ItemClick += (sender, e) => MvxAdapterViews.Execute(ItemClick, Adapter, e.Position);
        }

        protected MvxListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new IMvxAdapter Adapter
        {
            get => base.Adapter as IMvxAdapter;
            set => base.Adapter = MvxAdapterViews.Carry(Adapter, value);
        }

        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public int ItemTemplateId
        {
            get => Adapter?.ItemTemplateId ?? 0;
            set
            {
                Adapter.ItemTemplateId = value;
                Adapter.NotifyDataSetChanged();
            }
        }

        public new ICommand ItemClick { get; set; }
    }

    public class MvxGridView : GridView
    {
        public MvxGridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Adapter = new MvxAdapter(context) { ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs) };

            base.ItemClick += (sender, e) => MvxAdapterViews.Execute(ItemClick, Adapter, e.Position);
        }

        protected MvxGridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new IMvxAdapter Adapter
        {
            get => base.Adapter as IMvxAdapter;
            set => base.Adapter = MvxAdapterViews.Carry(Adapter, value);
        }

        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public int ItemTemplateId
        {
            get => Adapter?.ItemTemplateId ?? 0;
            set
            {
                Adapter.ItemTemplateId = value;
                Adapter.NotifyDataSetChanged();
            }
        }

        public new ICommand ItemClick { get; set; }
    }

    public class MvxSpinner : Spinner
    {
        public MvxSpinner(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context))
        {
        }

        public MvxSpinner(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
        {
            if (adapter != null)
            {
                adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
                adapter.DropDownItemTemplateId = MvxAttributeHelpers.ReadDropDownListItemTemplateId(context, attrs);
                Adapter = adapter;
            }
        }

        protected MvxSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new IMvxAdapter Adapter
        {
            get => base.Adapter as IMvxAdapter;
            set => base.Adapter = MvxAdapterViews.Carry(Adapter, value);
        }

        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }
    }

    // Lays out one bound child per item of its adapter, rebuilt whenever the items change.
    public class MvxLinearLayout : LinearLayout
    {
        private readonly Dictionary<View, object> _items = new Dictionary<View, object>();
        private MvxAdapterWithChangedEvent _adapter;
        private int _itemTemplateId;

        public MvxLinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapterWithChangedEvent(context))
        {
        }

        public MvxLinearLayout(Context context, IAttributeSet attrs, MvxAdapterWithChangedEvent adapter) : base(context, attrs)
        {
            _itemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            Adapter = adapter;
        }

        protected MvxLinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MvxAdapterWithChangedEvent Adapter
        {
            get => _adapter;
            set
            {
                if (ReferenceEquals(_adapter, value))
                {
                    return;
                }

                var old = _adapter;
                if (old != null)
                {
                    old.DataSetChanged -= OnDataSetChanged;
                }

                _adapter = value;
                if (value != null)
                {
                    value.ItemTemplateId = value.ItemTemplateId != 0 ? value.ItemTemplateId : _itemTemplateId;
                    value.DataSetChanged += OnDataSetChanged;
                    if (value.ItemsSource == null && old?.ItemsSource != null)
                    {
                        value.ItemsSource = old.ItemsSource;
                        return;
                    }
                }

                Rebuild();
            }
        }

        public IEnumerable ItemsSource
        {
            get => _adapter?.ItemsSource;
            set => _adapter.ItemsSource = value;
        }

        public int ItemTemplateId
        {
            get => _itemTemplateId;
            set
            {
                _itemTemplateId = value;
                if (_adapter != null)
                {
                    _adapter.ItemTemplateId = value;
                    Rebuild();
                }
            }
        }

        public ICommand ItemClick { get; set; }

        private void OnDataSetChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        private void Rebuild()
        {
            // As MvvmCross refills the layout: fresh item views, none reused.
            RemoveAllViews();
            _items.Clear();
            var adapter = _adapter;
            for (var position = 0; adapter != null && position < adapter.Count; position++)
            {
                var child = adapter.GetView(position, null, this);
                if (child == null)
                {
                    continue;
                }

                if (child.Parent is ViewGroup parent)
                {
                    parent.RemoveView(child);
                }

                _items[child] = adapter.GetRawItem(position);
                child.Click -= OnChildClick;
                child.Click += OnChildClick;
                AddView(child);
            }
        }

        private void OnChildClick(object sender, EventArgs e)
        {
            _items.TryGetValue((View)sender, out var item);
            var command = ItemClick;
            if (command != null && command.CanExecute(item))
            {
                command.Execute(item);
            }
        }
    }

    // A control whose content is inflated (from its MvxTemplate, or by the subclass) once its DataContext is set.
    public class MvxFrameControl : FrameLayout, IMvxBindingContextOwner
    {
        public MvxFrameControl(Context context, IAttributeSet attrs) : this(MvxAttributeHelpers.ReadTemplateId(context, attrs), context, attrs)
        {
        }

        public MvxFrameControl(int templateId, Context context, IAttributeSet attrs) : base(context, attrs)
        {
            BindingContext = new MvxAndroidBindingContext(context, new MvxSimpleLayoutInflaterHolder(LayoutInflater.From(context)));
            if (templateId != 0)
            {
                this.DelayBind(() =>
                {
                    if (Content == null)
                    {
                        Content = AndroidBindingContext.BindingInflate(templateId, this);
                    }
                });
            }
        }

        protected MvxFrameControl(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(null, new MvxLazyLayoutInflaterHolder(() => LayoutInflater.From(Context)));
        }

        public IMvxBindingContext BindingContext { get; set; }

        protected IMvxAndroidBindingContext AndroidBindingContext => (IMvxAndroidBindingContext)BindingContext;

        protected View Content { get; set; }

        protected View BindingInflate(int resourceId, ViewGroup viewGroup) => AndroidBindingContext.BindingInflate(resourceId, viewGroup);

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }
    }

    // Its rows come from ItemsSource; PartialText follows the typed text and SelectedObject the chosen row.
    public class MvxAutoCompleteTextView : AutoCompleteTextView
    {
        private object _selectedObject;
        private string _partialText;

        public MvxAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Adapter = new MvxFilteringAdapter(context) { ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs) };
            ItemClick += OnItemClickEvent;
        }

        protected MvxAutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new MvxFilteringAdapter Adapter
        {
            get => base.Adapter as MvxFilteringAdapter;
            set => base.Adapter = value;
        }

        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public string PartialText
        {
            get => _partialText;
            set
            {
                if (_partialText == value)
                {
                    return;
                }

                _partialText = value;
                if (Adapter != null)
                {
                    Adapter.PartialText = value;
                    Adapter.NotifyDataSetChanged();
                }

                PartialTextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object SelectedObject
        {
            get => _selectedObject;
            set
            {
                if (Equals(_selectedObject, value))
                {
                    return;
                }

                _selectedObject = value;
                SelectedObjectChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler PartialTextChanged;

        public event EventHandler SelectedObjectChanged;

        private void OnItemClickEvent(object sender, AdapterView.ItemClickEventArgs e) => OnItemClick(e.Position);

        protected virtual void OnItemClick(int position)
        {
            SelectedObject = Adapter?.GetRawItem(position);
        }

        protected override void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            base.OnTextChanged(text, start, lengthBefore, lengthAfter);
            if (!IsCompletionBlocked)
                PartialText = text?.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ItemClick -= OnItemClickEvent;
            }

            base.Dispose(disposing);
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    // A pull runs the bound RefreshCommand.
    public class MvxSwipeRefreshLayout : global::Android.Support.V4.Widget.SwipeRefreshLayout
    {
        public MvxSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Refresh += (sender, e) =>
            {
                if (RefreshCommand?.CanExecute(null) == true)
                    RefreshCommand.Execute(null);
            };
        }

        public ICommand RefreshCommand { get; set; }
    }
}
