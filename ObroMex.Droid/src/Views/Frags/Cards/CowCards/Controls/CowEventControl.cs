/*
 * Shows one event on a cow card as a bound control that inflates its layout the first time a
 * binding context arrives, then ties its expand state to an EventWrapperViewModel. When the view
 * model allows expanding, a tap on the main layout flips the view model's IsDetailsExpended. The
 * binding then feeds that value back into IsExpended, which opens or collapses the details list
 * and swaps the arrow icon. Attaching to a window rebuilds the calving footer and newborn details
 * from the current event and, once the layout exists, rewires the tap handler; detaching removes
 * that handler.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Events.Lactation;
using ObroMex.Core.ViewModels.Cards.CowCard;
using ObroMex.Droid.Views.Frags.EventActions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using System;

namespace ObroMex.Droid.Views.Frags.Cards.CowCards.Controls
{
    public class CowEventControl : MvxFrameControl
    {
        public CowEventControl(Context context, IAttributeSet attrs) : this(MvxAttributeHelpers.ReadTemplateId(context, attrs), context, attrs)
        {
        }

        public CowEventControl(int templateId, Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // DelayBind runs this once the binding context is set, and the Content check keeps the
            // layout from being inflated a second time.
            this.DelayBind(() =>
            {
                if (Content == null)
                {
                    CreateView();
                }
            });
        }

        protected CowEventControl(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Null while the data context is missing or is of another type.
        /// </summary>
        public EventWrapperViewModel EventWrapperViewVm => DataContext as EventWrapperViewModel;

        FrameLayout _extraDetailsLayout;

        MvxFrameControl _extrafooter;
        MvxLinearLayout _eventDetailsList;
        ImageView _extendDetailsImage;
        LinearLayout _mainLayout;
        bool _isExpended;
        bool _canExpend;
        /// <summary>
        /// Binding target for the view model's IsDetailsExpended; every set lays out the details
        /// list again, even when the value is unchanged.
        /// </summary>
        public bool IsExpended
        {
            get { return _isExpended; }
            set
            {
                _isExpended = value;
                SetEventListHeight();
            }
        }

        /// <summary>
        /// Binding target for the view model's CanExpend; every set applies the tap handler and
        /// icon visibility again.
        /// </summary>
        public bool CanExpend
        {
            get
            {
                return _canExpend;
            }
            set
            {
                _canExpend = value;
                SetCanExpendMode();
            }
        }
        public void CreateView()
        {
            Content = AndroidBindingContext.BindingInflate(Resource.Layout.control_event, this);

            _extendDetailsImage = FindViewById<ImageView>(Resource.Id.extend_details_icon);
            _eventDetailsList = FindViewById<MvxLinearLayout>(Resource.Id.card_event_details_list);
            _extraDetailsLayout = FindViewById<FrameLayout>(Resource.Id.card_event_extra_details);
            _extrafooter = FindViewById<MvxFrameControl>(Resource.Id.extra_footer_layout);
            _mainLayout = Content.FindViewById<LinearLayout>(Resource.Id.card_event_control);

            // Applying the set pushes the view model's current values into the two setters, and
            // those setters use the views found above, so the lookups have to come first.
            var set = this.CreateBindingSet<CowEventControl, EventWrapperViewModel>();
            set.Bind(this).For(v => v.IsExpended).To(vm => vm.IsDetailsExpended);
            set.Bind(this).For(v => v.CanExpend).To(vm => vm.CanExpend);
            set.Apply();
        }

        void SetCanExpendMode()
        {
            if (CanExpend)
            {
                // Removing before adding keeps a single subscription however often this runs, for
                // example once from the binding and again on each attach.
                _mainLayout.Click -= MainLayout_Click;
                _mainLayout.Click += MainLayout_Click;
                _extendDetailsImage.Visibility = ViewStates.Visible;
            }
            else
            {
                _mainLayout.Click -= MainLayout_Click;
                // Invisible rather than Gone keeps the icon's space, so the row does not shift
                // when expanding is turned off.
                _extendDetailsImage.Visibility = ViewStates.Invisible;
            }
        }
        void SetCalvingMode()
        {
            if (EventWrapperViewVm != null && EventWrapperViewVm.EventModel.Type == EventType.Calving)
            {
                SetCalvingDeatilsFragment();
            }
            else
            {
                // A visible footer means a calving event was set up here earlier; only then are
                // the footer and newborn layout hidden, emptied and unbound, so a non-calving
                // event or a missing view model shows no calving data.
                if (_extrafooter.Visibility == ViewStates.Visible)
                {
                    _extraDetailsLayout.Visibility = ViewStates.Gone;
                    _extrafooter.Visibility = ViewStates.Gone;
                    _extraDetailsLayout.RemoveAllViews();
                    _extrafooter.DataContext = null;
                }
            }
        }

        void SetCalvingDeatilsFragment()
        {
            _extrafooter.Visibility = ViewStates.Visible;
            _extrafooter.DataContext = EventWrapperViewVm.EventModel;

            // A model that is not a CalvingEventModel gives null here, and the null-conditional
            // check below treats that like an empty newborn list.
            var calvingeventmodel = EventWrapperViewVm.EventModel as CalvingEventModel;
            // With no newborns the footer still shows for the calving event, but the extra details
            // layout is emptied and hidden and gets no frame.
            _extraDetailsLayout.RemoveAllViews();
            _extraDetailsLayout.Visibility = ViewStates.Gone;
            if (calvingeventmodel?.Newborns != null && calvingeventmodel.Newborns.Count > 0)
            {
                _extraDetailsLayout.Visibility = ViewStates.Visible;

                // A new frame is added on each attach, after the extra details layout has been
                // emptied above.
                var newbornframe = new NewBornDetailsFrame(Context, null);
                newbornframe.DataContext = EventWrapperViewVm.EventModel;

                _extraDetailsLayout.AddView(newbornframe);
            }
        }

        private void MainLayout_Click(object sender, EventArgs e)
        {
            // Only the view model changes here; the view follows when the IsDetailsExpended
            // binding sets IsExpended.
            EventWrapperViewVm.IsDetailsExpended = !EventWrapperViewVm.IsDetailsExpended;
        }

        void SetEventListHeight()
        {
            if (IsExpended)
            {
                // Expanded means a visible list with wrap-content height; the cast below expects
                // the list's layout parameters to come from a LinearLayout.
                _eventDetailsList.Visibility = ViewStates.Visible;
                ((LinearLayout.LayoutParams)_eventDetailsList.LayoutParameters).Height = LinearLayout.LayoutParams.WrapContent;
                _extendDetailsImage.Background = AppCompatResources.GetDrawable(Context, Resource.Drawable.new_event_details_icon_inactive_dropdown);
            }
            else
            {
                ((LinearLayout.LayoutParams)_eventDetailsList.LayoutParameters).Height = 0;
                // Collapsed means zero height and Gone, which hides the list and frees its space;
                // each state has its own dropdown icon.
                _extendDetailsImage.Background = AppCompatResources.GetDrawable(Context, Resource.Drawable.alert_events_general_event_details_icon);
                _eventDetailsList.Visibility = ViewStates.Gone;
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            SetCalvingMode();
            // _mainLayout stays null until CreateView has run, so the tap handler is wired only
            // after the layout is inflated.
            if (_mainLayout != null)
            {
                SetCanExpendMode();
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            if (_mainLayout != null)
            {
                // Releases the click handler the Java view would otherwise keep on this control;
                // OnAttachedToWindow adds it back through SetCanExpendMode.
                _mainLayout.Click -= MainLayout_Click;
            }
        }
    }
}
