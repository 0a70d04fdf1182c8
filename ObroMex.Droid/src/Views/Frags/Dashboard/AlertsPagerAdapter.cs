/*
 * Turns a bindable list of alerts into view pager pages and fades the pages around the current one
 * as the user scrolls. InstantiateItem tags each page with its position, remembers the container
 * and wires a click handler. OnPageScrolled uses the tag and the container to find the
 * neighbouring pages, and clicks are passed on to ItemClick subscribers. Alerts of type pdf get
 * their own item layout. The scroll fading runs only if the adapter is also registered as the
 * pager's page change listener.
 */
using Android.Content;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Models.Dashboard;
using ObroMex.Core.Models.Enums;
using ObroMex.Droid.Adapters;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;

namespace ObroMex.Droid.Views.Frags.Dashboard
{
    public class AlertsPagerAdapter : MvxBindablePagerAdapter, ViewPager.IOnPageChangeListener
    {
        /// <summary>
        /// The current page rests at maxAlpha and neighbours at minAlpha; over a swipe, each page's
        /// opacity moves by up to diffAlpha.
        /// </summary>
        private static readonly float minAlpha = 0.6f;
        private static readonly float maxAlpha = 1f;
        private static readonly float diffAlpha = 0.5f;

        private static readonly float minDegree = 10.0f;

        /// <summary>
        /// Set by InstantiateItem. While it is null, GetRootViewGroup returns null and the scroll
        /// handler changes nothing.
        /// </summary>
        private ViewGroup _container = null;
        private ViewGroup cur = null;
        private ViewGroup next = null;
        private ViewGroup nextnext = null;
        private ViewGroup prev = null;

        private bool swipedLeft;

        public AlertsPagerAdapter(Context context)
            : base(context)
        { }

        public AlertsPagerAdapter(Context context, IMvxAndroidBindingContext bindingContext)
            : base(context, bindingContext)
        { }

        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            if (positionOffset >= 0f && positionOffset <= 1f)
            {

                // Squaring eases the fade in. At a raw offset of 0.5 the value used is 0.25, so
                // the current page gets 1 - 0.5*0.25 = 0.875 and the next page gets 0.6 + 0.125 =
                // 0.725.
                positionOffset *= positionOffset;

                // Pages are looked up again on every scroll callback. A position with no attached
                // page, or one out of range such as -1, gives null and is skipped below.
                cur = GetRootViewGroup(position);
                next = GetRootViewGroup(position + 1);
                prev = GetRootViewGroup(position - 1);
                nextnext = GetRootViewGroup(position + 2);

                if (cur != null)
                    SetViewAlpha(cur, maxAlpha - diffAlpha * positionOffset);
                if (next != null)
                    SetViewAlpha(next, minAlpha + diffAlpha * positionOffset);
                if (prev != null)
                    SetViewAlpha(prev, minAlpha + diffAlpha * positionOffset);
                if (nextnext != null)
                {
                    // Two pages ahead is reset to minimum opacity on every scroll callback.
                    SetViewAlpha(nextnext, minAlpha);
                    SetViewRotationY(nextnext, -minDegree);
                }

                if (cur != null)
                    SetViewRotationY(cur, 0);
                if (next != null)
                    SetViewRotationY(next, -minDegree);
                if (prev != null)
                    SetViewRotationY(prev, minDegree);

                if (swipedLeft)
                {
                    if (next != null)
                        SetViewRotationY(next, -minDegree + minDegree * positionOffset);
                    if (cur != null)
                        SetViewRotationY(cur, 0 + minDegree * positionOffset);
                }
                else
                {
                    if (next != null)
                        SetViewRotationY(next, -minDegree + minDegree * positionOffset);
                    if (cur != null)
                        SetViewRotationY(cur, 0 + minDegree * positionOffset);
                }
            }

            // Because of the squaring above, this runs only when the incoming offset is 1 or more.
            // It puts the current page back to full opacity.
            if (positionOffset >= 1f)
            {
                if (cur != null)
                    SetViewAlpha(cur, maxAlpha);
            }
        }

        /// <summary>
        /// Records the swipe direction by comparing the selected position with Count;
        /// OnPageScrolled reads this flag.
        /// </summary>
        public void OnPageSelected(int position)
        {
            if (Count <= position)
            {
                swipedLeft = true;
            }
            else if (Count > position)
            {
                swipedLeft = false;
            }
        }

        private event System.Action _itemClick;
        /// <summary>
        /// Handlers get no arguments. DashboardView reads the pager's CurrentItem itself to learn
        /// which alert was tapped.
        /// </summary>
        public event System.Action ItemClick
        {
            add { _itemClick += value; }
            remove { _itemClick -= value; }
        }

        /// <summary>
        /// Matches the position tag set in InstantiateItem and returns that page's alert_layout
        /// child. Returns null if there is no container, no page with that tag, or no such child.
        /// </summary>
        private ViewGroup GetRootViewGroup(int position)
        {
            if (_container == null)
            {
                return null;
            }
            return _container.FindViewWithTag(position)?.FindViewById<LinearLayout>(Resource.Id.alert_layout);
        }

        private void SetViewAlpha(View view, float alpha) => view.Alpha = alpha;

        private void SetViewRotationY(View view, float rotationY)
        {
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            _container = container;
            var view = (Java.Lang.Object)base.InstantiateItem(container, position) as View;
            // This tag is what GetRootViewGroup searches for.
            view.Tag = position;
            // Removing the handler before adding it keeps a reused view from firing the click
            // twice.
            view.Click -= View_Click;
            view.Click += View_Click;
            return view;
        }

        private void View_Click(object sender, EventArgs e)
        {
            _itemClick?.Invoke();
        }

        protected override global::Android.Views.View GetBindableView(global::Android.Views.View convertView, object source, global::Android.Views.ViewGroup parent, int templateId)
        {
            // Only pdf alerts change the template; every other source keeps the template id passed
            // in.
            if (source is AlertWrapper wrapper && wrapper.Alert.AlertType == AlertTypes.pdf)
            {
                templateId = Resource.Layout.alert_pdf_item;
            }
            return base.GetBindableView(convertView, source, parent, templateId);
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj)
        {
            // Uses the page object returned by InstantiateItem, so the handler is removed from
            // the page being destroyed.
            View view = obj as View;
            if(view != null)
            {
                view.Click -= View_Click;
            }
            base.DestroyItem(container, position, obj);
        }
    }
}
