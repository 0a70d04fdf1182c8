// Stand-in for the phone's resource system: resource ids and names from the app's generated Resource class,
// values from Resources/values*/*.xml, layouts and menus built from Resources/layout and Resources/menu.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Device
{
    public class ResourceTable
    {
        const string AndroidNs = "http://schemas.android.com/apk/res/android";
        const int NoId = -1;

        // aapt type name <-> nested class of the generated Resource class.
        static readonly Dictionary<string, string> Kinds = new Dictionary<string, string>
        {
            { "anim", "Animation" }, { "array", "Array" }, { "attr", "Attribute" }, { "bool", "Boolean" },
            { "color", "Color" }, { "dimen", "Dimension" }, { "drawable", "Drawable" }, { "id", "Id" },
            { "integer", "Integer" }, { "layout", "Layout" }, { "menu", "Menu" }, { "mipmap", "Mipmap" },
            { "raw", "Raw" }, { "string", "String" }, { "style", "Style" }, { "xml", "Xml" },
        };

        readonly Dictionary<int, (string Type, string Name)> _byId = new Dictionary<int, (string, string)>();
        // Resource names are case-sensitive (viewPager and ViewPager are two ids); a reference in another case than
        // its resource falls back to the name that differs only in case.
        readonly Dictionary<string, int> _byName = new Dictionary<string, int>();
        readonly Dictionary<string, int> _byNameAnyCase = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Type> _viewTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Type> _viewTypesBySimpleName = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public ResourceTable(Assembly app, string resourceDir)
        {
            ResourceDir = resourceDir;
            var resource = app.GetTypes().First(t => t.Name == "Resource" && t.DeclaringType == null && t.GetNestedTypes().Length > 0);
            foreach (var nested in resource.GetNestedTypes())
            {
                var type = Kinds.FirstOrDefault(k => k.Value == nested.Name).Key ?? nested.Name.ToLowerInvariant();
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int)field.GetValue(null);
                    var name = field.Name.TrimStart('@');
                    _byId.TryAdd(id, (type, name));
                    _byName[type + "/" + name] = id;
                    _byNameAnyCase[type + "/" + name] = id;
                }
            }
            // The platform's own ids (a dialog's button1 and button2), named as on the phone.
            foreach (var field in typeof(Android.Resource.Id).GetFields())
            {
                var name = char.ToLowerInvariant(field.Name[0]) + field.Name.Substring(1);
                if (_byId.TryAdd((int)field.GetValue(null), ("id", name)))
                {
                    _byName.TryAdd("id/" + name, (int)field.GetValue(null));
                    _byNameAnyCase.TryAdd("id/" + name, (int)field.GetValue(null));
                }
            }
            foreach (var file in Directory.GetFiles(Path.Combine(resourceDir, "values"), "*.xml"))
            {
                foreach (var e in XDocument.Load(file).Root.Elements())
                {
                    var name = (string)e.Attribute("name");
                    var type = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
                    if (name != null && type != null && !e.HasElements)
                        _values[type + "/" + name] = e.Value;
                }
            }
            var manifest = XDocument.Load(Path.Combine(resourceDir, "AndroidManifest.xml")).Root;
            PackageName = (string)manifest.Attribute("package");
            VersionName = (string)manifest.Attribute(XName.Get("versionName", AndroidNs));
            // The views of the app and of every library it references (loaded now; a layout may be the first user).
            var assemblies = app.GetReferencedAssemblies().Select(Assembly.Load).Concat(AppDomain.CurrentDomain.GetAssemblies()).Append(app);
            foreach (var assembly in assemblies.Distinct())
            {
                foreach (var t in Loadable(assembly).Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t.FullName != null))
                {
                    _viewTypes[t.FullName.Replace('+', '.')] = t;
                    _viewTypesBySimpleName.TryAdd(t.Name, t);
                }
            }
        }

        public string ResourceDir { get; }
        public string PackageName { get; }
        public string VersionName { get; }

        static IEnumerable<Type> Loadable(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        public int GetIdentifier(string name, string type) =>
            _byName.TryGetValue(type + "/" + name, out var id) || _byNameAnyCase.TryGetValue(type + "/" + name, out id) ? id : 0;

        public string NameOf(int id) => _byId.TryGetValue(id, out var r) ? r.Name : null;

        // The name of an @id resource (a menu item added in code with a plain number has none).
        public string IdName(int id) => _byId.TryGetValue(id, out var r) && r.Type == "id" ? r.Name : null;

        public string GetValue(int id) => _byId.TryGetValue(id, out var r) ? Resolve("@" + r.Type + "/" + r.Name) : null;

        // "@type/name" (followed through references) or a plain value.
        public string Resolve(string value)
        {
            for (var depth = 0; value != null && value.StartsWith("@") && depth < 10; depth++)
            {
                var text = value.TrimStart('@', '+');
                if (!_values.TryGetValue(text, out var next))
                    return text.StartsWith("string/") ? null : value;
                value = next;
            }
            return value;
        }

        // @+id/name, @id/name and @android:id/name to an id.
        int IdOf(string value)
        {
            var text = value.TrimStart('@', '+');
            if (text.StartsWith("android:id/"))
            {
                var field = typeof(Android.Resource.Id).GetFields().FirstOrDefault(f => string.Equals(f.Name, text.Substring(11), StringComparison.OrdinalIgnoreCase));
                return field == null ? NoId : (int)field.GetValue(null);
            }
            return text.StartsWith("id/") ? GetIdentifier(text.Substring(3), "id") : NoId;
        }

        string FileOf(string dir, int id)
        {
            var name = NameOf(id);
            var folder = Path.Combine(ResourceDir, dir);
            return name == null || !Directory.Exists(folder) ? null
                : Directory.GetFiles(folder, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        // LayoutInflater.Resolver: the layout's tree, each element made by the inflater's factory when it makes one.
        public View Inflate(LayoutInflater inflater, int layoutId, ViewGroup parent)
        {
            var file = FileOf("layout", layoutId);
            if (file == null)
                throw new InvalidOperationException("No layout resource 0x" + layoutId.ToString("x8"));
            var root = Build(inflater, XDocument.Load(file).Root, parent);
            return root;
        }

        View Build(LayoutInflater inflater, XElement element, ViewGroup parent)
        {
            // <include layout="@layout/x" />: that layout's tree in its place.
            if (element.Name.LocalName == "include")
                element = XDocument.Load(FileOf("layout", GetIdentifier(((string)element.Attribute("layout")).Substring("@layout/".Length), "layout"))).Root;
            var attrs = new XmlAttributeSet(element, this);
            var tag = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
            var view = inflater.Factory?.OnCreateView(tag, inflater.Context, attrs) ?? Create(tag, inflater.Context, attrs);
            Apply(view, attrs);
            if (parent != null)
                view.LayoutParameters = LayoutParamsFor(parent, element);
            if (view is ViewGroup group)
            {
                // <include layout="@layout/x"/> stands for the root of that layout.
                foreach (var child in element.Elements())
                    group.AddView(Build(inflater, child.Name.LocalName != "include" ? child
                        : XDocument.Load(FileOf("layout", GetIdentifier(((string)child.Attribute("layout")).Substring(8), "layout"))).Root, group));
            }
            return view;
        }

        View Create(string tag, Context context, IAttributeSet attrs)
        {
            var type = ViewType(tag) ?? throw new InvalidOperationException("No view type for layout tag <" + tag + ">");
            try
            {
                var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                if (withAttrs != null)
                    return (View)withAttrs.Invoke(new object[] { context, attrs });
                return (View)type.GetConstructor(new[] { typeof(Context) }).Invoke(new object[] { context });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // Short names are platform widgets; full names are found among the loaded view types; a Java name of the
        // support library (android.support.v7.widget.X) that has no same-named type falls back to its simple name.
        Type ViewType(string tag)
        {
            if (!tag.Contains('.'))
            {
                foreach (var ns in new[] { "Android.Widget.", "Android.Views.", "Android.Webkit.", "MvvmCross.Platforms.Android.Binding.Views." })
                {
                    if (_viewTypes.TryGetValue(ns + tag, out var shortType))
                        return shortType;
                }
                return null;
            }
            if (_viewTypes.TryGetValue(tag, out var type))
                return type;
            var simple = tag.Substring(tag.LastIndexOf('.') + 1);
            return char.IsLower(tag[0]) && _viewTypesBySimpleName.TryGetValue(simple, out type) ? type : null;
        }

        void Apply(View view, XmlAttributeSet attrs)
        {
            var id = attrs.Android("id");
            if (id != null)
                view.Id = IdOf(id);
            var visibility = attrs.Android("visibility");
            if (visibility != null)
                view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (attrs.Android("enabled") == "false")
                view.Enabled = false;
            if (view is TextView text)
            {
                var value = attrs.Android("text");
                if (value != null)
                    text.Text = Resolve(value) ?? string.Empty;
                var hint = attrs.Android("hint");
                if (hint != null)
                    text.Hint = Resolve(hint);
            }
            if (view is CompoundButton compound && attrs.Android("checked") == "true")
                compound.Checked = true;
            if (view is CheckedTextView checkedText && attrs.Android("checked") == "true")
                checkedText.Checked = true;
        }

        ViewGroup.LayoutParams LayoutParamsFor(ViewGroup parent, XElement element)
        {
            int Size(string name)
            {
                var value = Resolve((string)element.Attribute(XName.Get(name, AndroidNs)));
                if (value == null || value == "wrap_content")
                    return ViewGroup.LayoutParams.WrapContent;
                if (value == "match_parent" || value == "fill_parent")
                    return ViewGroup.LayoutParams.MatchParent;
                var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
                // Every dimension is doubled whatever its unit (16dp, 16sp and 16px all give 32),
                // while Android scales dp by the display's density and leaves px as written.
                return float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? (int)(f * 2) : ViewGroup.LayoutParams.WrapContent;
            }
            int w = Size("layout_width"), h = Size("layout_height");
            return parent switch
            {
                LinearLayout => new LinearLayout.LayoutParams(w, h, float.TryParse((string)element.Attribute(XName.Get("layout_weight", AndroidNs)), NumberStyles.Float, CultureInfo.InvariantCulture, out var weight) ? weight : 0f),
                RelativeLayout => new RelativeLayout.LayoutParams(w, h),
                FrameLayout => new FrameLayout.LayoutParams(w, h),
                Android.Support.Design.Widget.CoordinatorLayout => new Android.Support.Design.Widget.CoordinatorLayout.LayoutParams(w, h),
                _ => new ViewGroup.MarginLayoutParams(w, h)
            };
        }

        // MenuInflater.Resolver: items (and sub-menus) of Resources/menu/<name>.xml.
        public void InflateMenu(MenuInflater inflater, int menuId, IMenu menu)
        {
            var file = FileOf("menu", menuId);
            if (file != null)
                AddItems(XDocument.Load(file).Root, menu, 0, inflater.Context);
        }

        void AddItems(XElement parent, IMenu menu, int group, Context context)
        {
            // Items take their place in the file as their order and android:orderInCategory is
            // never read, while Android's MenuInflater orders by that attribute (0 when absent).
            var order = 0;
            foreach (var e in parent.Elements())
            {
                if (e.Name.LocalName == "group")
                {
                    AddItems(e, menu, IdOf((string)e.Attribute(XName.Get("id", AndroidNs)) ?? ""), context);
                    continue;
                }
                var id = IdOf((string)e.Attribute(XName.Get("id", AndroidNs)) ?? "");
                var title = Resolve((string)e.Attribute(XName.Get("title", AndroidNs))) ?? string.Empty;
                var sub = e.Element("menu");
                if (sub != null)
                    AddItems(sub, menu.AddSubMenu(group, id, order++, title), 0, context);
                else
                {
                    var item = menu.Add(group, id, order++, title);
                    if ((string)e.Attribute(XName.Get("visible", AndroidNs)) == "false")
                        item.SetVisible(false);
                    var actionView = e.Attributes().FirstOrDefault(a => a.Name.LocalName == "actionViewClass")?.Value;
                    if (actionView != null)
                        item.SetActionView(Create(actionView, context, null));
                }
            }
        }

        // A layout element's attributes as written ("android:id", "local:MvxBind"), with their namespaces.
        sealed class XmlAttributeSet : IAttributeSet
        {
            readonly List<XAttribute> _attrs;
            readonly XElement _element;
            readonly ResourceTable _table;

            public XmlAttributeSet(XElement element, ResourceTable table)
            {
                _element = element;
                _table = table;
                _attrs = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
            }

            public int AttributeCount => _attrs.Count;

            public string GetAttributeName(int index)
            {
                var a = _attrs[index];
                var prefix = a.Name.Namespace == XNamespace.None ? null : _element.GetPrefixOfNamespace(a.Name.Namespace);
                return prefix == null ? a.Name.LocalName : prefix + ":" + a.Name.LocalName;
            }

            public string GetAttributeValue(int index) => _attrs[index].Value;

            public int GetAttributeNameResource(int index)
            {
                var a = _attrs[index];
                // Attributes in the android namespace always give 0 in this stub, while Android
                // returns the platform's resource id for them (android:id has one).
                return a.Name.NamespaceName == AndroidNs ? 0 : _table.GetIdentifier(a.Name.LocalName, "attr");
            }

            public string GetAttributeValue(string namespaceUri, string name) => (string)_element.Attribute(XName.Get(name, namespaceUri ?? string.Empty));

            public string Android(string name) => GetAttributeValue(AndroidNs, name);
        }
    }
}
