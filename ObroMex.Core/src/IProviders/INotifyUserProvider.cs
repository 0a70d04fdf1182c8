/*
 * Shows feedback to the user: done marks, progress dialogs tied to a view model type, error
 * messages, the network error notice, and confirmation or processing dialogs built from an
 * AlertDialogModel.
 */
using System;
using ObroMex.Core.Models.System.Login;

namespace ObroMex.Core.IProviders
{
    public interface INotifyUserProvider
    {
        bool ProgressDialogRunning { get; set; }
        
        void ShowDone();

        void ShowDone(string text, string iconName, string tintColor);

        /// <summary>
        /// Show and Hide both take the caller's view model type, so a hide should pass the same
        /// type as its matching show.
        /// </summary>
        void ShowProgressDialog(Type vmType);

        void HideProgressDialog(Type vmType);

        void ShowError(string title, string message, string titleFont = null, string bodyFont = null,
            string leftTitleImage = null);

        void ShowHideNetWorkError(bool hide);

        void ShowConfirmationDialog(AlertDialogModel alertDialogModel);

        void ShowProcessingDialog(AlertDialogModel alertDialogModel);

        /// <summary>
        /// The parameter names don't describe the arguments. They come as two strings, then two
        /// actions, then two more strings, so match them by position.
        /// </summary>
        void ShowStandardConfirmationDialog(string getTranslation, string s, Action action, Action action1,
            string getTranslation1, string s1);

        void CloseAlertDialogIfOpen();

        void ShowActivatePremiumTrialDialog(Action onAccept);
    }
}
