using System;


namespace ObroMex.Core
{
    /// <summary>
    /// Marks types to keep when the linker trims unused code; the attribute carries no data.
    /// </summary>
    public class PreserveAttribute : Attribute
    {
        public PreserveAttribute()
        {
        }
    }
}
