/*
 * Configures an action-event toolbar: flags for the menu and the save button, a setup rule, a key,
 * and an async callback that saves report sort preferences and returns its web result.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;

namespace ObroMex.Core.Models.NavigationsArgs
{
    public class ActionEventToolbarParams
    {
        public bool HasMenu { get; set; }
        public bool HasSavePreferencesButton { get; set; }
        public bool EnforceSetupMustHaveAtLeastOneChoice { get; set; }
        public string Key { get; set; }
        
        public Func<Task<WebResult<ReportSortSavingModel>>> SavePreferences{ get; set; }
    }
}
