/*
 * Platform hooks the shared core calls to open a browser, end the app, hide the keyboard, detect a
 * simulator and control the side menu.
 */
namespace ObroMex.Core.IProviders
{
    public interface IApplicationProvider
    {
        void OpenWebBrowser(string url);

        void TerminateApplication();

        void HideKeyBoard();

        bool CheckIfSimulator();

        void CloseSideBarMenu();

        void OpenSideBarMenu();

        void ToggleSideBarMenu();
    }
}
