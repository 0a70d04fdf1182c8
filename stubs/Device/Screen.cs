// Stand-in for the phone's display: what is on screen as an indented text tree, and finding a shown view by its id name.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using RecyclerView = Android.Support.V7.Widget.RecyclerView;

namespace Device
{
    public sealed class Screen
    {
        readonly Phone _phone;

        public Screen(Phone phone)
        {
            _phone = phone;
        }

        // The shown views of the top dialog, else of the top activity.
        public View Root
        {
            get
            {
                var dialog = _phone.TopDialog;
                return dialog != null ? dialog.Window.DecorView : _phone.Top?.Window.DecorView;
            }
        }

        public string Render()
        {
            var sb = new StringBuilder();
            var top = _phone.Top;
            if (top == null)
                return "(home screen: the app has no activity)\n";
            sb.Append("activity ").Append(top.GetType().Name).Append('\n');
            var fragments = new Dictionary<View, Fragment>();
            if (top is FragmentActivity fa)
                CollectFragments(fa.SupportFragmentManager, fragments);
            WriteWindow(sb, top.Window, fragments);
            var menu = new Instrumentation().GetOptionsMenu(top);
            if (new Instrumentation().GetHomeItem(top) != null)
                sb.Append("  menu @home\n");
            for (var i = 0; menu != null && i < menu.Size(); i++)
            {
                var item = menu.GetItem(i);
                if (!item.IsVisible)
                    continue;
                sb.Append("  menu @").Append(_phone.Resources.IdName(item.ItemId) ?? item.ItemId.ToString()).Append(" \"").Append(item).Append("\"\n");
                if (item.IsActionViewExpanded)
                    Write(sb, item.ActionView, 2, fragments);
                // A sub-menu's items, as they drop down from the item.
                for (var j = 0; item.HasSubMenu && j < item.SubMenu.Size(); j++)
                    sb.Append("    item ").Append(j).Append(" \"").Append(item.SubMenu.GetItem(j)).Append("\"\n");
            }
            foreach (var dialog in _phone.Dialogs.Where(d => d.IsShowing))
            {
                sb.Append("dialog ").Append(dialog.GetType().Name);
                if (!string.IsNullOrEmpty(dialog.Title))
                    sb.Append(" \"").Append(dialog.Title).Append('"');
                sb.Append('\n');
                WriteWindow(sb, dialog.Window, fragments);
            }
            return sb.ToString();
        }

        static void CollectFragments(FragmentManager manager, Dictionary<View, Fragment> into)
        {
            foreach (var f in manager.Fragments)
            {
                if (f.View != null && f.IsVisible)
                    into[f.View] = f;
                CollectFragments(f.ChildFragmentManager, into);
            }
        }

        // The window's own frames (decor view, content parent) are not printed.
        void WriteWindow(StringBuilder sb, Window window, Dictionary<View, Fragment> fragments)
        {
            var content = (ViewGroup)window.DecorView.FindViewById(Android.Resource.Id.Content);
            for (var i = 0; i < content.ChildCount; i++)
                Write(sb, content.GetChildAt(i), 1, fragments);
        }

        void Write(StringBuilder sb, View view, int depth, Dictionary<View, Fragment> fragments)
        {
            if (view.Visibility != ViewStates.Visible)
                return;
            if (fragments.TryGetValue(view, out var fragment))
                sb.Append(' ', depth * 2).Append("fragment ").Append(fragment.GetType().Name).Append('\n');
            sb.Append(' ', depth * 2).Append(Describe(view));
            // A closed drawer is off screen: only its place is shown.
            if (ClosedDrawer(view))
            {
                sb.Append(" (drawer closed)\n");
                return;
            }
            sb.Append('\n');
            depth++;
            // The suggestions that drop down under a text field.
            for (var i = 0; view is AutoCompleteTextView auto && auto.IsPopupShowing && i < auto.Adapter.Count; i++)
                WriteRow(sb, "row " + i, auto.Adapter.GetView(i, null, null), depth, fragments);
            if (view is AdapterView adapterView && !(view is AbsListView))
            {
                WriteItems(sb, adapterView, depth);
                return;
            }
            if (view is ViewPager pager)
            {
                // The pages made so far, by position; * marks the current one.
                for (var i = 0; pager.Adapter != null && i < pager.Adapter.Count; i++)
                {
                    var page = pager.GetPageView(i);
                    if (page != null)
                        WriteRow(sb, (i == pager.CurrentItem ? "* page " : "page ") + i, page, depth, fragments);
                }
                return;
            }
            // A chart's series, by label (else kind) and number of points.
            foreach (var series in (view as Com.Syncfusion.Charts.SfChart)?.Series.ToList() ?? new List<Com.Syncfusion.Charts.ChartSeries>())
                sb.Append(' ', depth * 2).Append("series ").Append(series.Label ?? series.GetType().Name).Append(' ').Append(series.ItemsSource?.Cast<object>().Count() ?? 0).Append(" points\n");
            if ((view as Com.Syncfusion.Charts.SfChart)?.Annotations.Count > 0)
                sb.Append(' ', depth * 2).Append("annotations ").Append(((Com.Syncfusion.Charts.SfChart)view).Annotations.Count).Append('\n');
            if (view is ViewGroup group)
            {
                var rows = view is AbsListView || view is RecyclerView;
                for (var i = 0; i < group.ChildCount; i++)
                {
                    if (rows)
                        WriteRow(sb, "row " + i, group.GetChildAt(i), depth, fragments);
                    else
                        Write(sb, group.GetChildAt(i), depth, fragments);
                }
            }
        }

        static bool ClosedDrawer(View view) => view.Parent is DrawerLayout d && d.GetChildAt(0) != view && !d.IsDrawerOpen(view);

        // A row or page, without the unnamed plain frames around its content (item holders, template roots).
        void WriteRow(StringBuilder sb, string label, View row, int depth, Dictionary<View, Fragment> fragments)
        {
            sb.Append(' ', depth * 2).Append(label).Append('\n');
            while (Plain(row) && ((ViewGroup)row).ChildCount == 1)
                row = ((ViewGroup)row).GetChildAt(0);
            if (!Plain(row))
                Write(sb, row, depth + 1, fragments);
            else if (row.Visibility == ViewStates.Visible)
                for (var i = 0; i < ((ViewGroup)row).ChildCount; i++)
                    Write(sb, ((ViewGroup)row).GetChildAt(i), depth + 1, fragments);
        }

        static bool Plain(View view) => view.Id == -1 && (view is FrameLayout || view is LinearLayout || view is RelativeLayout);

        // A spinner's items, by the text of the view its adapter makes for each.
        static void WriteItems(StringBuilder sb, AdapterView view, int depth)
        {
            var adapter = (view as AbsSpinner)?.Adapter;
            for (var i = 0; adapter != null && i < adapter.Count; i++)
            {
                var row = adapter.GetView(i, null, view);
                sb.Append(' ', depth * 2).Append(i == view.SelectedItemPosition ? "* " : "- ").Append(row == null ? "" : TextOf(row)).Append('\n');
            }
        }

        public string Describe(View view)
        {
            var sb = new StringBuilder(view.GetType().Name);
            var name = view.Id == -1 ? null : _phone.Resources.NameOf(view.Id);
            if (name != null)
                sb.Append(" @").Append(name);
            if (view is TextView text)
            {
                // A password field shows dots, as on the phone.
                var password = (text.InputType & Android.Text.InputTypes.TextVariationPassword) == Android.Text.InputTypes.TextVariationPassword;
                if (!string.IsNullOrEmpty(text.Text))
                    sb.Append(" \"").Append(password ? new string('*', text.Text.Length) : text.Text).Append('"');
                if (!string.IsNullOrEmpty(text.Hint))
                    sb.Append(" hint=\"").Append(text.Hint).Append('"');
            }
            if (view is Android.Webkit.WebView web && web.Url != null)
                sb.Append(" url=").Append(web.Url);
            // A picker's wheels show their value.
            if (view is NumberPicker wheel)
                sb.Append(' ').Append(wheel.GetDisplayedValues()?[wheel.Value] ?? wheel.Value.ToString());
            if (view is DatePicker date)
                sb.Append(' ').Append($"{date.Year:D4}-{date.Month + 1:D2}-{date.DayOfMonth:D2}");
            if (view is CompoundButton compound && compound.Checked || view is CheckedTextView checkedText && checkedText.Checked)
                sb.Append(" checked");
            if (!view.Enabled)
                sb.Append(" enabled=false");
            return sb.ToString();
        }

        // The texts shown in a view's subtree, joined.
        public static string TextOf(View view)
        {
            if (view.Visibility != ViewStates.Visible)
                return "";
            if (view is TextView t)
                return t.Text ?? "";
            if (view is ViewGroup g)
                return string.Join(" | ", Enumerable.Range(0, g.ChildCount).Select(i => TextOf(g.GetChildAt(i))).Where(s => s.Length > 0));
            return "";
        }

        // A shown view with that id name (views under a hidden parent are not on screen).
        public View Find(string idName)
        {
            var id = _phone.Resources.GetIdentifier(idName, "id");
            if (Root == null)
                return null;
            if (id == 0)
                return FindAll(idName).FirstOrDefault();
            var found = Find(Root, id);
            // An expanded action view (a search field) stands in the activity's toolbar.
            var menu = _phone.TopDialog == null ? new Instrumentation().GetOptionsMenu(_phone.Top) : null;
            for (var i = 0; found == null && menu != null && i < menu.Size(); i++)
            {
                if (menu.GetItem(i).IsVisible && menu.GetItem(i).IsActionViewExpanded)
                    found = Find(menu.GetItem(i).ActionView, id);
            }
            return found;
        }

        // Every shown view with that id name, in the order they are drawn (the same view in each row of a list).
        public List<View> FindAll(string idName)
        {
            var all = new List<View>();
            var id = _phone.Resources.GetIdentifier(idName, "id");
            // A view that the app makes in code has no id: it is named by its type.
            if (Root != null)
                Collect(Root, v => id != 0 ? v.Id == id : v.Id == -1 && v.GetType().Name == idName, all);
            return all;
        }

        // The shown buttons, in the order they are drawn.
        public List<View> Buttons()
        {
            var all = new List<View>();
            if (Root != null)
                Collect(Root, v => v is Button, all);
            return all;
        }

        static void Collect(View view, System.Func<View, bool> match, List<View> into)
        {
            if (view.Visibility != ViewStates.Visible || ClosedDrawer(view))
                return;
            if (match(view))
                into.Add(view);
            for (var n = 0; view is ViewGroup g && n < g.ChildCount; n++)
                Collect(g.GetChildAt(n), match, into);
        }

        static View Find(View view, int id)
        {
            if (view.Visibility != ViewStates.Visible || ClosedDrawer(view))
                return null;
            if (view.Id == id)
                return view;
            if (view is ViewGroup g)
            {
                // A frame stacks its children: a touch reaches the one drawn last (on top) first.
                var stacked = g is FrameLayout;
                for (var n = 0; n < g.ChildCount; n++)
                {
                    var found = Find(g.GetChildAt(stacked ? g.ChildCount - 1 - n : n), id);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }
    }
}
