/*
 * Bound frame control for an IExpandableItem that shows short text with a details section that can
 * be collapsed. The template is inflated only once a binding context arrives. CreateView finds the
 * child views, tints the background, and binds IsExpended, CanExpend and ShortText. Changing
 * IsExpended, or setting ShortText when the text spans more than one line, calls
 * SetEventListHeight. That method shows or hides the details section and swaps the expand icon.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding.Views;
using ObroMex.Core.Interfaces;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.Utiles;
using Android.Support.V7.Content.Res;
using Android.Views;

namespace ObroMex.Droid.Views.Frags.General
{
    public class ExpandableItemControl : MvxFrameControl
    {
        #region Private Fields

        private ImageView _extendDetailsImage;

        private ImageView _extendedDetailsBackground;
        private LinearLayout _mainLayout;
        private LinearLayout _extraDetailsLayout;
        private string _shortText;
        /// <summary>
        /// Backing field for IsExpended; SetEventListHeight reads the flag through the property.
        /// </summary>
        private bool _isExpended;
        private CustomTextView _shortTextControl;
        #endregion

        #region Binded Properties
        /// <summary>
        /// The setter stores the text and then posts a check that runs once the text control has a
        /// layout. More than one line sets CanExpend to true and reapplies the height. A single
        /// line sets CanExpend to false. With no layout yet, CanExpend stays unchanged.
        /// </summary>
        public string ShortText
        {
            get { return _shortText; }
            set
            {
                _shortText = value;

                _shortTextControl.Post(() =>
                {
                    var layout = _shortTextControl.Layout;

                    if (layout != null)
                    {
                        if (layout.LineCount > 1)
                        {
                            CanExpend = true;
                            SetEventListHeight();
                            return;
                        }
                        CanExpend = false;
                    }
                });
            }
        }


        /// <summary>
        /// Every set, whether from the binding or from code, reapplies the details section's
        /// visibility, height and icon straight away.
        /// </summary>
        public bool IsExpended
        {
            get
            {
                return _isExpended;
            }
            set
            {
                _isExpended = value;
                SetEventListHeight();
            }
        }


        /// <summary>
        /// Bound from the view model's CanExpand, and overwritten by the line-count check in
        /// ShortText.
        /// </summary>
        public bool CanExpend
        {
            get;
            set;
        }
        #endregion
        #region Constructors
        public ExpandableItemControl(Context context, IAttributeSet attrs)
            : this(MvxAttributeHelpers.ReadTemplateId(context, attrs), context, attrs)
        {

        }

        public ExpandableItemControl(int templateId, Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            // DelayBind waits until the binding context has data before creating the content. The
            // Content check prevents the template from being inflated a second time.
            this.DelayBind(() =>
            {
                if (Content == null)
                {
                    CreateView();
                }
            });
        }

        protected ExpandableItemControl(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {


        }
        #endregion
        #region Public Fields
        public void CreateView()
        {
            // The template is inflated into this control with bindings; the view lookups below
            // depend on it.
            Content = this.BindingInflate(2131427478, this);
            _extendDetailsImage = FindViewById<ImageView>(2131231033);
            _extraDetailsLayout = FindViewById<LinearLayout>(2131231032);
            _mainLayout = Content.FindViewById<LinearLayout>(2131231215);
            _extendedDetailsBackground = FindViewById<ImageView>(2131231034);
            _shortTextControl = Content.FindViewById<CustomTextView>(2131231395);

            _extendedDetailsBackground.Background = AppCompatResources.GetDrawable(Context, 2131165611);
            var color = AppThemeUtil.GetAppColor("#b9ddda");
            // SrcIn keeps the drawable's shape (its alpha) but fills it with the given color.
            AppThemeUtil.SetColorFilterCompat(_extendedDetailsBackground?.Background,
                color,
                PorterDuff.Mode.SrcIn);
            // Binding must come after the lookups, because the bound setters use the child
            // controls found above.
            BindViewModel();
        }
        #endregion
        private void BindViewModel()
        {
            var set = this.CreateBindingSet<ExpandableItemControl, IExpandableItem>();
            set.Bind(this).For(v => v.IsExpended).To(vm => vm.IsExpended);
            set.Bind(this).For(v => v.CanExpend).To(vm => vm.CanExpand);
            // ShortText is bound one way only, so text flows from the view model to the control
            // and never back.
            set.Bind(this).For(v => v.ShortText).To(vm => vm.ShortText).OneWay();
            set.Apply();
        }

        /// <summary>
        /// When expanded, the details layout is shown, its height wraps its content, and the
        /// expanded icon is used. When collapsed, the height is set to zero, the collapsed icon is
        /// used, and the layout is hidden. Both branches tint the icon with the same color.
        /// </summary>
        private void SetEventListHeight()
        {
            if (IsExpended)
            {
                _extraDetailsLayout.Visibility = ViewStates.Visible;

                ((LinearLayout.LayoutParams) _extraDetailsLayout.LayoutParameters).Height =
                    ViewGroup.LayoutParams.WrapContent;

                _extendDetailsImage.Background = AppCompatResources.GetDrawable(Context, 2131165608);
                var color = AppThemeUtil.GetAppColor("#01646E");
                AppThemeUtil.SetColorFilterCompat(_extendDetailsImage.Background,
                    color,
                    PorterDuff.Mode.SrcIn);
            }
            else
            {
                ((LinearLayout.LayoutParams) _extraDetailsLayout.LayoutParameters).Height = 0;
                _extendDetailsImage.Background = AppCompatResources.GetDrawable(Context, 2131165607);
                var color = AppThemeUtil.GetAppColor("#01646E");
                AppThemeUtil.SetColorFilterCompat(_extendDetailsImage.Background,
                    color,
                    PorterDuff.Mode.SrcIn);
                _extraDetailsLayout.Visibility = ViewStates.Gone;
            }

        }


    }
}
