/*
 * Draws a save button whose background is a drawable named by an XML attribute and which fades to
 * half opacity when disabled. Only the constructors that take attributes run Init, so a button
 * built from a Context alone keeps its default background until Icon is assigned. Each assignment
 * to Icon replaces the background drawable, which drops any color filter set on the previous one.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Android.Support.V7.Widget;
using ObroMex.Droid.Utiles;

namespace ObroMex.Droid.Views.Frags.EventActions.Controls
{
    public class EventSaveButton : AppCompatButton
    {
        string _icon;

        /// <summary>
        /// The runtime uses this constructor to rewrap an existing Java object; it skips Init.
        /// </summary>
        public EventSaveButton(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public EventSaveButton(Context context) : base(context) { }

        public EventSaveButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public EventSaveButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        void Init(Context context, IAttributeSet attrs)
        {
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomImageName);

            // The icon name comes from a custom styleable attribute. Setting Icon here swaps the
            // background before the white tint below is applied.
            Icon = a.GetString(Resource.Styleable.CustomImageName_name);
            // The typed array must be recycled after reading, because the platform reuses it.
            a.Recycle();

            // The white tint lands on the background that Icon just installed; a later Icon
            // assignment creates a new drawable without it.
            Background.SetColorFilterCompat(Color.White, PorterDuff.Mode.SrcIn);
        }

        public string Icon
        {
            get => _icon;

            set
            {
                _icon = value;
                SetImage(Icon);
            }
        }

        void SetImage(string imageName)
        {
            // A null or empty name falls back to the white_gradient drawable; otherwise the theme
            // utility turns the name into a resource id.
            int drawId = Resource.Drawable.white_gradient;
            if (!string.IsNullOrEmpty(imageName))
            {
                drawId = AppThemeUtil.GetIconIdentifier(imageName);
            }

            SetBackgroundResource(drawId);
        }

        public override bool Enabled
        {
            get => base.Enabled;

            set
            {
                base.Enabled = value;

                // A disabled button stays visible but drawn at half opacity.
                if (Enabled)
                    this.Alpha = 1f;
                else this.Alpha = 0.5f;
            }
        }

        void SetImageColor()
        {
            if (Enabled)
                Background.SetColorFilterCompat(Color.White, PorterDuff.Mode.SrcIn);
            else
                Background.SetColorFilterCompat(Color.Black, PorterDuff.Mode.SrcIn);
        }
    }
}
