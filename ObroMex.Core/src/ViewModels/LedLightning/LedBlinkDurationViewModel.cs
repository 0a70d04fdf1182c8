/*
 * Holds a slider value for how long an LED blinks and keeps a rounded, clamped duration and its
 * text labels in step with it. Setting MinValue or MaxValue refreshes the matching edge label and
 * pulls Value back inside the range. Setting Value rounds it to tens and clamps the result into
 * Duration, which in turn refreshes DisplayedDuration.
 */
using System;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.LedLightning;

namespace ObroMex.Core.ViewModels.LedLightning
{
    public class LedBlinkDurationViewModel : BaseViewModel<InitParams>
    {
        #region Fields

        private string _displayedDuration;

		private int _maxValue;

		private int _minValue;

		private string _leftLabel;

		private string _rightLabel;

		private double _value;

		private int _duration;

        #endregion

        #region Properties

        public string DisplayedDuration
		{
			get => _displayedDuration;
			private set => SetProperty(ref _displayedDuration, value);
		}

		public int MaxValue
		{
			get => _maxValue;
			set
			{
				SetProperty(ref _maxValue, value);

				RightLabel = MaxValue.MinuetsToText();

				if (Value > MaxValue)
				{
					Value = MaxValue;
				}
			}
		}

		public int MinValue
		{
			get => _minValue;
			set
			{
				SetProperty(ref _minValue, value);

				LeftLabel = MinValue.MinuetsToText();

				if (Value < MinValue)
				{
					Value = MinValue;
				}
			}
		}

		public string LeftLabel
		{
			get => _leftLabel;
			private set => SetProperty(ref _leftLabel, value);
		}

		public string RightLabel
		{
			get => _rightLabel;
			private set => SetProperty(ref _rightLabel, value);
		}

		public double Value
		{
			get => _value;
			set
			{
				SetProperty(ref _value, value);

				// Math.Round rounds halves to even, so 125 becomes 120, 135 becomes 140 and 127
				// becomes 130. Only Duration is clamped here; Value keeps the raw number.
				var val = (int)(Math.Round(value / 10) * 10);

				if (val < MinValue)
				{
					Duration = MinValue;

					return;
				}

				if (val > MaxValue)
				{
					Duration = MaxValue;

					return;
				}

				Duration = val;
			}
		}

		public int Duration
		{
			get => _duration;
			private set
			{
				SetProperty(ref _duration, value);

				DisplayedDuration = Duration.MinuetsToText();
			}
        }

        #endregion
    }
}
