using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    /// <summary>
    /// Values are pinned: Renrevel is 0 and RfId is 1.
    /// </summary>
    [DefaultValue(Renrevel)]
    public enum TagType
    {
        Renrevel = 0,
        RfId = 1
    }
}
