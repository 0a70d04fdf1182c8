/*
 * Shows a breeding-window chart in a centered dialog with no title bar. The chart is a horizontal
 * linear gauge. Its coloured bands, boundary labels and optional current-value marker all come
 * from the view model's BreedingWindow. OnCreateView inflates the bound layout, finds the gauge
 * and the close icon, and then calls InitBreedingWindows, which builds one scale, fills it and
 * refreshes the gauge. AddLabelRangeAnnotations makes the text label for each boundary value, and
 * the close icon dismisses the dialog.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.AppCompat;
using Android.Views;
using Android.Widget;
using Com.Syncfusion.Gauges.SfLinearGauge;
using ObroMex.Core.ViewModels.Reports.Dialogs;
using ObroMex.Droid.Utiles;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Color = Android.Graphics.Color;
using Object = Java.Lang.Object;

namespace ObroMex.Droid.CustomControls.Dialogs.BreedingWindow
{
    public class BreedingWindowDialogView : BaseMvxDailogFragment<BreedingWindowDialogViewModel>
    {
        SfLinearGauge _linearGauge;
        ImageView _cancelImage;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var window = Dialog.Window;
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Center);

            // The gauge and close icon are read from this inflated view, so InitBreedingWindows
            // can only run after these lookups have assigned the fields.
            var view = this.BindingInflate(Resource.Layout.dialog_breeding_window, null);
            _linearGauge = view.FindViewById<SfLinearGauge>(Resource.Id.linearGauge);
            _cancelImage = view.FindViewById<ImageView>(Resource.Id.close_dialog_button);

            _cancelImage.Click += CancelImage_Click;
            
            InitBreedingWindows();
            return view;
        }

        /// <summary>
        /// Reads BreedingWindow once: MinValue and MaxValue bound the scale, and each entry of
        /// Ranges becomes one band. The scale is added to the gauge only after every range is on
        /// it, and RefreshGauge runs last so bands and annotations are drawn together.
        /// </summary>
        void InitBreedingWindows()
        {
            var breedingWindow = ViewModel.BreedingWindow;

            _linearGauge.SetBackgroundColor(Color.Transparent);
            _linearGauge.Header = new LinearLabel();
            _linearGauge.SetOrientation(SfLinearGauge.Orientation.Horizontal);

            // Ticks, labels and the bar colour are all hidden, so only the coloured ranges and the
            // annotation views show on the gauge.
            LinearScale scale = new LinearScale
            {
                ScaleDirection = LinearScaleDirection.Forward,
                ShowTicks = false,
                ShowLabels = false,
                ScaleBarColor = (int)Color.Transparent,
                Minimum = breedingWindow.MinValue,
                Maximum = breedingWindow.MaxValue,
                Interval = 1,
                ScaleBarSize = -5 //Sets the negative offset to scalebar

            };

            // Each range gets a label at its start, and the last range also gets one at its end.
            // For ranges 0–21 and 21–42, labels appear at 0, 21 and 42, with the shared boundary
            // labelled once. With no ranges, the gauge has no bands and no labels.
            for (int i = 0; i < breedingWindow.Ranges.Count; i++)
            {
                var range = breedingWindow.Ranges[i];

                LinearRange scaleRange = new LinearRange
                {
                    StartWidth = 15,
                    EndWidth = 15,
                    StartValue = range.StartValue,
                    EndValue = range.EndValue,
                    Color = (int)AppThemeUtil.GetAppColor(range.Color),
                };

                scale.Ranges.Add(scaleRange);
                _linearGauge.Annotations.Add(AddLabelRangeAnnotations(range.StartValue));

                if (i == breedingWindow.Ranges.Count - 1)
                {
                    _linearGauge.Annotations.Add(AddLabelRangeAnnotations(range.EndValue));
                }
            }
            _linearGauge.Scales.Add(scale);

            // The marker is built only when CurrentValue holds a value; the cast to double reads
            // that value for the annotation position.
            if (breedingWindow.CurrentValue != null)
            {
                ImageView triangleAnchor = new ImageView(_linearGauge.Context);

                triangleAnchor.SetImageDrawable(AppThemeUtil.GetIcon(_linearGauge.Context, "triangle_background"));
                triangleAnchor.LayoutParameters = new ViewGroup.LayoutParams(60, 60);
                triangleAnchor.SetColorFilter(AppThemeUtil.GetAppColor("#003040"));

                LinearGaugeAnnotation triangleAnnotation = new LinearGaugeAnnotation
                {
                    ScaleValue = (double)breedingWindow.CurrentValue,
                    HorizontalViewAlignment = (Com.Syncfusion.Gauges.SfLinearGauge.ViewAlignment)ViewAlignment.Center,
                    View = triangleAnchor
                };

                // Keeps the default X margin and sets Y to 20, the opposite sign of the -30 the
                // boundary labels use, so the marker and the labels are offset to different sides.
                triangleAnnotation.ViewMargin = new PointF(triangleAnnotation.ViewMargin.X, 20);
                _linearGauge.Annotations.Add(triangleAnnotation);
            }

            _linearGauge.RefreshGauge();
        }

        /// <summary>
        /// Builds one text annotation pinned at value on the scale, aligned Near, in the app font
        /// and colour. The text comes from double.ToString, which follows the current culture, so
        /// 21.5 can read "21,5".
        /// </summary>
        LinearGaugeAnnotation AddLabelRangeAnnotations(double value)
        {
            TextView label = new TextView(Context)
            {
                Text = value.ToString()
            };

            label.SetTypeface(AppThemeUtil.GetFont("Fonts/GuardianSans-Medium.otf"), TypefaceStyle.Normal);
            label.SetTextColor(AppThemeUtil.GetAppColor("#003040"));

            LinearGaugeAnnotation labelAnnotation = new LinearGaugeAnnotation
            {
                ScaleValue = value,
                HorizontalViewAlignment = (Com.Syncfusion.Gauges.SfLinearGauge.ViewAlignment)ViewAlignment.Near,
                View = label
            };

            labelAnnotation.ViewMargin = new PointF(labelAnnotation.ViewMargin.X, -30);

            return labelAnnotation;
        }

        void CancelImage_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        /// <summary>
        /// Detaches the close handler that OnCreateView attached.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _cancelImage.Click -= CancelImage_Click;
        }
    }
}
