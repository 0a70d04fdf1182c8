/*
 * One dialog button: a callback Action, its caption and its theme.
 */
using System;
using ObroMex.Core.Enums;

namespace ObroMex.Core.Models.System.Login
{
    public class AlertDialogActionModel
    {
        public Action Action { get; set; }
        public string Title { get; set; }
        public AlertDialogButtonTheme ButtonTheme { get; set; }
    }
}
