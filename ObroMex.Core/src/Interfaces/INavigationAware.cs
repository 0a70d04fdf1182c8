/*
 * Lifecycle hooks for navigating to a view, navigating away from it, and destroying it.
 */
namespace ObroMex.Core.Interfaces
{
    public interface INavigationAware
    {
        void OnNavigateTo();

        void OnNavigateFrom();

        void OnDestroy();

    }
}
