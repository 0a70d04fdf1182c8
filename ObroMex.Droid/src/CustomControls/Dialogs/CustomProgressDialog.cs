/*
 * A reference-counted loading dialog with one shared instance: Start and Stop change per-type
 * counts in a dictionary, then ask the inherited Refresh to show or dismiss the dialog on the
 * bound activity's UI thread.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Felipecsl.GifImageViewLib;
using MvvmCross;
using ObroMex.Core.IProviders;

namespace ObroMex.Droid.CustomControls.Dialogs
{
    /// <summary>
    /// The app's loading dialog. View models start and stop it by their type; it shows while any
    /// start is not yet matched by a stop.
    /// </summary>
    public class CustomProgressDialog : ActivityBoundDialog
    {
        private static CustomProgressDialog _instance;

        private readonly Dictionary<Type, int> _loading = new Dictionary<Type, int>();

        public static CustomProgressDialog Instance => _instance ?? (_instance = new CustomProgressDialog());

        protected override bool IsWanted
        {
            get
            {
                // IsWanted is read on the UI thread inside Refresh, while Start and Stop may write
                // from other threads, so all three share this lock.
                lock (_loading)
                {
                    return _loading.Count > 0;
                }
            }
        }

        protected override int LayoutId => Resource.Layout.dialog_progress;

        public void Start(Type vmType)
        {
            lock (_loading)
            {
                // Counted, so two loading view models of one type need two stops.
                _loading[vmType] = _loading.TryGetValue(vmType, out var count) ? count + 1 : 1;
            }
            Refresh();
        }

        public void Stop(Type vmType)
        {
            lock (_loading)
            {
                // A Stop with no matching Start does nothing. Example: two Starts for one type
                // give 2, one Stop leaves 1 and keeps the dialog, and a second Stop removes the
                // key.
                if (_loading.TryGetValue(vmType, out var count))
                {
                    if (count > 1)
                    {
                        _loading[vmType] = count - 1;
                    }
                    else
                    {
                        _loading.Remove(vmType);
                    }
                }
            }
            Refresh();
        }

        /// <summary>
        /// Runs before Show, but the await may finish later, so the dialog can appear before its
        /// animation starts.
        /// </summary>
        protected override async void OnContentCreated(View content)
        {
            var gifView = content.FindViewById<GifImageView>(Resource.Id.loadingAnimation);
            var bytes = await Mvx.IoCProvider.Resolve<IResourcesProvider>().GetGifAnimationByteArrayAsync("loading_animation_blue");
            gifView.SetBytes(bytes);
            gifView.StartAnimation();
        }
    }
}
