/*
 * Button color themes for alert dialogs: normal, light or dark.
 */
namespace ObroMex.Core.Enums
{
    public enum AlertDialogButtonTheme
    {
        Normal,
        Light,
        Dark
    }

}
