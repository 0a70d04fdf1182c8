/*
 * Describes an alert dialog: its type, three color strings, title and icon, body paragraph with
 * terms to bold, AlertDialogActionModel buttons and an animation name. The lists have no
 * initializers, so they stay null unless assigned.
 */
using ObroMex.Core.Models.Enums;
using System.Collections.Generic;

namespace ObroMex.Core.Models.System.Login
{
    public class AlertDialogModel
    {
        public AlertDialogTypes AlertDialogType { get; set; }
        public string NormalColor { get; set; }
        public string DarkColor { get; set; }
        public string LightColor { get; set; }
        public string TitleText { get; set; }
        public string TitleIconName { get; set; }
        public string BodyTextParagraph { get; set; }
        public List<string> BoldTerms { get; set; }
        public List<AlertDialogActionModel> Actions { get; set; }
        public string GifAnimationName { get; set; }
    }
}
