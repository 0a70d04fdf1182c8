/*
 * Button sets a dialog can show, from EditCancel to OKCancel.
 */
namespace ObroMex.Core.Enums
{
    public enum DialogButtons
    {
        EditCancel,
        SetCancel,
        YesNo,
        UpgradeCancel,
        Cancel,
        OK,
        OKCancel,
    }
}
