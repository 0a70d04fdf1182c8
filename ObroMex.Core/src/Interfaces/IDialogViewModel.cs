namespace ObroMex.Core.Interfaces
{
    /// <summary>
    /// Marks the view models that are shown as dialogs; the platform picks the dialog view by the view model's type.
    /// </summary>
    public interface IDialogViewModel
    {
    }
}
