/*
 * Numeric range from StartValue to EndValue, with a color string.
 */
namespace ObroMex.Core.Models.Infra
{
    public class RangeInfoWrapper
    {

        /// <summary>
        /// Stores minValue as StartValue and maxValue as EndValue exactly as given, without
        /// reordering them.
        /// </summary>
        public RangeInfoWrapper(double minValue, double maxValue, string color)
        {
            StartValue = minValue;
            EndValue = maxValue;
            Color = color;
        }


        public double StartValue
        {
            get;
            set;
        }

        public double EndValue
        {
            get;
            set;
        }

        public string Color
        {
            get;
            set;
        }

    }
}
