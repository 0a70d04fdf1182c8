/*
 * Displays the newborns of a calving event as a row of selectable columns, one per newborn, above
 * text showing the selected newborn's name and condition. The content is inflated once, when
 * binding first supplies a data context. One column is then built per entry in the model's
 * Newborns list, and the first is highlighted and shown. Clicking another column sets Newborn,
 * which refreshes the text, then repaints every column light and the clicked one in the theme
 * color, leaving one footer marked selected.
 */
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.Lactation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using ObroMex.Droid.CustomControls;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    public class NewBornDetailsFrame : MvxFrameControl
    {
        TextView _txtId;
        TextView _txtCondition;
        LinearLayout _btnsLayout;

        /// <summary>
        /// The newborn currently shown; assign through Newborn so the text fields follow.
        /// </summary>
        NewbornsModel _newborn;

        public NewBornDetailsFrame(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // DelayBind defers work until a data context arrives; the Content check stops a second
            // inflate on later bindings.
            this.DelayBind(() => {
                if (Content == null)
                    CreateView();
            });
        }

        public CalvingEventModel CalvingVm
        {
            // Null when the data context is not a calving event model.
            get { return DataContext as CalvingEventModel; }
        }

        public NewbornsModel Newborn
        {
            get { return _newborn; }
            set
            {
                _newborn = value;
                SetTextFields();
            }
        }

        public void CreateView()
        {
            Content = this.BindingInflate(Resource.Layout._newborn_details, this);

            _txtId = Content.FindViewById<TextView>(Resource.Id.txt_newborn_id);
            _txtCondition = Content.FindViewById<TextView>(Resource.Id.txt_newborn_condition);
            _btnsLayout = Content.FindViewById<LinearLayout>(Resource.Id.layout_newborn_name_buttons);
            AddNewBornsButtons();
            // Shows the first newborn, or empty text when there is none.
            Newborn = CalvingVm.Newborns?.FirstOrDefault();
        }

        void AddNewBornsButtons()
        {
            for (int i = 0; i < CalvingVm.Newborns.Count; i++)
            {
                var newborn = CalvingVm.Newborns[i];
                _btnsLayout.AddView(AddNewbornButton(newborn, i));

                // Only the first column starts selected: its label and footer take the theme color
                // and the footer is flagged, matching the newborn shown by CreateView.
                if (i == 0)
                {
                    // Child 0 of each column is the label TextView and child 1 the footer, the
                    // order in which AddNewbornButton adds them.
                    var newbornlayout = (_btnsLayout.GetChildAt(0) as LinearLayout);
                    (newbornlayout.GetChildAt(0) as TextView).SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color._theme_color)));
                    var button = newbornlayout.GetChildAt(1) as NewbornDetailsButtonFooterView;
                    button.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color._theme_color)));
                    button.IsSelected = true;
                }
            }

        }

        LinearLayout AddNewbornButton(NewbornsModel newborn, int newbornIndex)
        {
            // Zero width with weight 0.334 lets the row share its width by weight; every column
            // after the first gets an 8-pixel left margin.
            LinearLayout.LayoutParams buttonsParam = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 0.334f);
            if (newbornIndex != 0)
                buttonsParam.SetMargins(8, 0, 0, 0);

            // A WeightSum of 1 turns the children's weights of 0.6 and 0.4 into fractions of the
            // column height, so a 100-pixel column gives 60 to the label and 40 to the footer.
            LinearLayout newbornLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = buttonsParam,
                WeightSum = 1
            };

            newbornLayout.AddView(GetNewbornButton(newborn));
            newbornLayout.AddView(GetNewbornButtonFooter());

            // The lambda captures this call's newborn, so each column selects its own entry.
            newbornLayout.Click += (s, e) =>
            {
                // Clicking the column that is already selected does nothing.
                for (int i = 0; i < _btnsLayout.ChildCount; i++)
                {
                    var button = _btnsLayout.GetChildAt(i) as LinearLayout;
                    if (s == button && (button.GetChildAt(1) as NewbornDetailsButtonFooterView).IsSelected)
                        return;
                }

                // Setting Newborn first refreshes the name and condition text before the colors
                // change.
                Newborn = newborn;
                // Resets every column to the light color and unselected, then the next loop
                // highlights only the clicked one.
                for (int i = 0; i < _btnsLayout.ChildCount; i++)
                {
                    var childLayout = _btnsLayout.GetChildAt(i) as LinearLayout;
                    childLayout.GetChildAt(0).SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color._theme_color_light)));
                    var button = childLayout.GetChildAt(1) as NewbornDetailsButtonFooterView;
                    button.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color._theme_color_light)));
                    button.IsSelected = false;
                }

                for (int i = 0; i < _btnsLayout.ChildCount; i++)
                {
                    var childLayout = _btnsLayout.GetChildAt(i) as LinearLayout;
                    if (s == childLayout)
                    {
                        childLayout.GetChildAt(0).SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color._theme_color)));
                        var button = childLayout.GetChildAt(1) as NewbornDetailsButtonFooterView;
                        button.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color._theme_color)));
                        button.IsSelected = true;
                    }
                }
            };

            return newbornLayout;
        }

        TextView GetNewbornButton(NewbornsModel newborn)
        {
            LinearLayout.LayoutParams buttonsParam = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, 0, 0.6f);
            var color = new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color._theme_color_light));
            // The font is loaded from the app's assets by this path each time a button is built.
            var face = Typeface.CreateFromAsset(Context.Assets, "Fonts/GuardianSans-Light.otf");
            var textColor = new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color._regular_text_color));
            // The label shows F for a female newborn and M for any other sex value.
            TextView txtButton = new TextView(Context)
            {
                Text = newborn.Sex == Sex.Female ? "F" : "M",
                LayoutParameters = buttonsParam,
                TextSize = 20,
                Gravity = GravityFlags.Center
            };
            txtButton.SetBackgroundColor(color);
            txtButton.SetPadding(0, 25, 0, 0);
            txtButton.SetTypeface(face, TypefaceStyle.Normal);
            txtButton.SetTextColor(textColor);
            return txtButton;

        }

        View GetNewbornButtonFooter()
        {
            LinearLayout.LayoutParams buttonsParam = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, 0, 0.4f);
            var buttonFooter = new NewbornDetailsButtonFooterView(Context) { LayoutParameters = buttonsParam };
            // Footers start in the light color until selection repaints them.
            buttonFooter.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color._theme_color_light)));
            return buttonFooter;
        }

        void SetTextFields()
        {
            // A null newborn blanks both fields instead of leaving the previous newborn's text.
            if (Newborn == null)
            {
                _txtId.Text = string.Empty;
                _txtCondition.Text = string.Empty;
                return;
            }

            _txtId.Text = Newborn.AnimalName;
            // The condition is shown by its ToString text.
            _txtCondition.Text = Newborn.Condition.ToString();
        }
    }
}
