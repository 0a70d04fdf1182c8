/*
 * Container that records which single row has its action panel open and raises ControlOpen with
 * true or false. For example, with row A open, Open(B) calls A.CloseSwipe, which calls back
 * CloseSwipe(A), clearing the record and raising false; B is then stored and true is raised.
 */
using System;
using Android.Content;
using Android.Util;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.CustomControls.Swipe
{
    public class SwipeLinearLayout : MvxLinearLayout
    {
        public ISwipe CurrentOpenControl { get; set; }

        public SwipeLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        private event Action<bool> _controlOpen;

        /// <summary>
        /// Public wrapper around the private event that Open and both CloseSwipe overloads raise.
        /// </summary>
        public event Action<bool> ControlOpen
        {
            add { _controlOpen += value; }
            remove { _controlOpen -= value; }
        }

        public void Open(ISwipe rowControl)
        {
            if (CurrentOpenControl != null && CurrentOpenControl != rowControl)
            {
                CurrentOpenControl.CloseSwipe();
            }

            CurrentOpenControl = rowControl;

            _controlOpen?.Invoke(true);
        }

        public void CloseSwipe(ISwipe rowControl)
        {
            // Called by a row after it has closed itself, so it only clears the record and
            // notifies listeners.
            CurrentOpenControl = null;
            _controlOpen?.Invoke(false);
        }

        /// <summary>
        /// Asks the open row to close itself and then clears the record; listeners get false even
        /// when no row was open.
        /// </summary>
        public void CloseSwipe()
        {
            if (CurrentOpenControl != null)
            {
                CurrentOpenControl.CloseSwipe();
                CurrentOpenControl = null;
            }

            _controlOpen?.Invoke(false);
        }
    }
}
