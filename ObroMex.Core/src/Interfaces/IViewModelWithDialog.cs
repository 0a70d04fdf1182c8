namespace ObroMex.Core.Interfaces
{
    /// <summary>
    /// A view model that shows one dialog at a time.
    /// </summary>
    public interface IViewModelWithDialog
    {
        IDialogViewModel CurrentDialogViewModel { get; set; }
    }
}
