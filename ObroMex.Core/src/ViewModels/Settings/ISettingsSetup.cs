/*
 * Gives a settings view model a settable settings toolbar wrapper.
 */
using ObroMex.Core.Models.Wrappers;

namespace ObroMex.Core.ViewModels.Settings
{
    public interface ISettingsSetup
    {
        SettingsToolbarWrapper SettingsToolBarViewModel { get; set; }
    }
}
