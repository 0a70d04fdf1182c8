/*
 * An empty MvxFragment with a parameterless constructor, registered for presentation with
 * MvxNullViewModel.
 */
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Droid.Support.V4;

namespace ObroMex.Droid.CustomViews
{
    [MvvmCross.Platforms.Android.Presenters.Attributes.MvxFragmentPresentation(ViewModelType = typeof(MvxNullViewModel))]
    public class CustomMvxFragmentCache : MvxFragment
    {
        public CustomMvxFragmentCache() {}

    }
}
