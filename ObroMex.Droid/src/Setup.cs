/*
 * Configures MvvmCross on Android for the shared App. It widens the set of assemblies searched for
 * view types and gives that same set to the AppCompat view presenter. While the app object is
 * created, it registers the Android implementations of the core provider interfaces as IoC
 * singletons. It also registers the custom target bindings that layouts use for date pickers,
 * colours, vector drawables, web views and the auto-complete selection.
 */
using System.Collections.Generic;
using System.Reflection;
using Android.Views;
using Android.Widget;
using ObroMex.Core;
using ObroMex.Core.IProviders;
using ObroMex.Droid.CustomBinding;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;
using ObroMex.Droid.Provaiders;
using MvvmCross;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Presenters;

namespace ObroMex.Droid
{
    public class Setup : MvxAppCompatSetup<App>
    {
        protected override IEnumerable<Assembly> AndroidViewAssemblies
        {
            get
            {
                // A HashSet drops an assembly that the base list already contains, so none is
                // scanned twice; enumeration order is not guaranteed.
                return new HashSet<Assembly>(base.AndroidViewAssemblies)
                {
                    typeof(Android.Support.Design.Widget.NavigationView).Assembly,
                    typeof(Toolbar).Assembly,
                    typeof(MvxRecyclerView).Assembly,
                };
            }
        }

        #region MvxAppCompatSetup

        protected override MvvmCross.ViewModels.IMvxApplication CreateApp()
        {
            // The base app object is created before the providers are registered and is only
            // returned afterwards, so every provider is resolvable once setup continues.
            var x = base.CreateApp();
            // Factory-lambda registrations are lazy singletons: the provider is constructed on
            // first resolve and that same instance is reused afterwards.
            Mvx.IoCProvider.RegisterSingleton<IDateTimeProvider>(() => new DateTimeProvider());
            Mvx.IoCProvider.RegisterSingleton<INotifyUserProvider>(() => new NotifyUserProvider());
            Mvx.IoCProvider.RegisterSingleton<IApplicationProvider>(() => new ApplicationProvider());
            // Instance registrations like this one construct the provider immediately, during app
            // creation, whether or not anything resolves it.
            Mvx.IoCProvider.RegisterSingleton<IDeviceInfoProvider>(new DeviceInfoProvider());
            Mvx.IoCProvider.RegisterSingleton<IUDPProvider>(new UDPProvider());
            Mvx.IoCProvider.RegisterSingleton<IPushNotificationProvider>(new PushNotificationProvider());
            Mvx.IoCProvider.RegisterSingleton<IShareFileProvider>(() => new ShareFileProvider());
            Mvx.IoCProvider.RegisterSingleton<IGoogleAnalyticProvider>(new GoogleAnalyticProvider());
            Mvx.IoCProvider.RegisterSingleton<IFirebaseAnalyticProvider>(new FirebaseAnalyticProvider());
            Mvx.IoCProvider.RegisterSingleton<IResourcesProvider>(new ResourcesProvider());
            Mvx.IoCProvider.RegisterSingleton<IBradarixProvider>(new BradarixProvider());
            Mvx.IoCProvider.RegisterSingleton<IRaygunProvider>(new RaygunProvider());
            Mvx.IoCProvider.RegisterSingleton<IBluetoothProvider>(new BluetoothProvider());
            Mvx.IoCProvider.RegisterSingleton<INfcProvider>(new NfcProvider());
            Mvx.IoCProvider.RegisterSingleton<ILogFileProvider>(new LogFileProvider());
            return x;
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // The presenter receives the widened assembly set, so views and fragments from the
            // added assemblies can be located.
            return new MvxAppCompatViewPresenter(AndroidViewAssemblies);
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // The framework's default target bindings are registered first, and the custom ones
            // are added after them.
            base.FillTargetFactories(registry);

            // One control type gets two separate bindings, one for the time part and one for the
            // date part, each keyed by its own property name.
            registry.RegisterCustomBindingFactory<CustomDateTimePickerControl>("SelectedTime",
                control => new DatePickerTimeTargetBinding(control));

            registry.RegisterCustomBindingFactory<CustomDateTimePickerControl>("SelectedDate",
            control => new DatePickerDateTargetBinding(control));

            registry.RegisterCustomBindingFactory<LinearLayout>("ShapeBackground",
                view => new ShapeBackgroundBinding(view));

            registry.RegisterCustomBindingFactory<ImageView>("DrawableVectorName",
                imageView => new ImageViewDrawableVectorNameTargetBinding(imageView));

            // This is an explicit factory registration, the same kind of registration as the
            // RegisterCustomBindingFactory calls above.
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("TextColor",
                textView => new TextViewTextColorBinding(textView)));

            registry.RegisterFactory(new MvxCustomBindingFactory<ImageView>("TintColor",
                image => new ImageViewTintColorBinding(image)));

            registry.RegisterFactory(new MvxCustomBindingFactory<View>("BackgroundColorName",
                view => new ViewBackgroundColorBinding(view)));

            registry.RegisterFactory(new MvxCustomBindingFactory<View>("BackgroundTintColorName",
                view => new ViewBackgroundTintColorBinding(view)));

            registry.RegisterFactory(new MvxCustomBindingFactory<Android.Webkit.WebView>("Url",
                webview => new WebViewUrlTargetBinding(webview)));

            // The AppCompat helper adds its support-library bindings after the custom ones.
            MvxAppCompatSetupHelper.FillTargetFactories(registry);

            // SelectedObject is bound through a property-info factory, which creates the binding
            // type for the matching property on CustomAutoCompleteTextView.
            registry.RegisterPropertyInfoBindingFactory(
                typeof(CustomMvxAutoCompleteTextViewSelectedObjectTargetBinding),
                typeof(CustomAutoCompleteTextView),
                "SelectedObject");
        }

        #endregion
    }
}
