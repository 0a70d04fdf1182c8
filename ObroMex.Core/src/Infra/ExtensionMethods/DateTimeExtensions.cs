using System;

namespace ObroMex.Core.Infra.ExtensionMethods
{
    /// <summary>
    ///     The date time extensions.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The is between.
        /// </summary>
        /// <param name="current">
        /// The current.
        /// </param>
        /// <param name="from">
        /// The from.
        /// </param>
        /// <param name="to">
        /// The to.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool IsBetween(this DateTime current, DateTime from, DateTime to)
        {
            // Both ends are exclusive: a time equal to from or to returns false.
            return current.Ticks > from.Ticks && current.Ticks < to.Ticks;
        }
    }
}
