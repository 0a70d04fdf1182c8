using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    /// <summary>
    /// Input kinds for editing fields; Null is the DefaultValue fallback.
    /// </summary>
    [DefaultValue(EditType.Null)]
    public enum EditType
    {
        Null,   // DefaultValue
        Text,
        Number,
        Date,
        List,
        PositiveDecimal
    }
}
