// Stand-in for MvvmCross's AppCompat pieces (setup helper, drawer toggle, AppCompat spinner): only the members ObroMex calls.
using System;
using System.Collections;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Util;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platforms.Android.Binding.Views;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    public static class MvxAppCompatSetupHelper
    {
        // The AppCompat spinner binds like the platform spinner (ItemsSource, SelectedItem); nothing else of
        // AppCompat is bound by name in ObroMex's layouts.
        public static void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<Widget.MvxAppCompatSpinner>("SelectedItem", view => new MvvmCross.Platforms.Android.Binding.MvxSpinnerSelectedItemBinding(view));
        }
    }

    /// <summary>
    /// Only passes its arguments on. The MvvmCross toggle also raises events when the drawer opens,
    /// closes, slides or changes state.
    /// </summary>
    public class MvxActionBarDrawerToggle : global::Android.Support.V7.App.ActionBarDrawerToggle
    {
        public MvxActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
            : base(activity, drawerLayout, openDrawerContentDescRes, closeDrawerContentDescRes)
        {
        }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat.Widget
{
    public class MvxAppCompatSpinner : global::Android.Support.V7.Widget.AppCompatSpinner
    {
        public MvxAppCompatSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Adapter = new MvxAdapter(context)
            {
                ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs),
                DropDownItemTemplateId = MvxAttributeHelpers.ReadDropDownListItemTemplateId(context, attrs)
            };
        }

        protected MvxAppCompatSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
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
}
