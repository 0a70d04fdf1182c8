/*
 * General event holding one selected Description item.
 */
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.Attributes;

namespace ObroMex.Core.Models.Events.NonLactation
{
    public class GeneralEventModel : BaseEventModel
    {
        public SelectableItemModel Description { get; set; }

        [DispalyEvent("EventActionView_Description", IsDefault = true)]
        public string DisplayDate
        {
            get
            {
                // This returns Description.Value, or an empty string when Description is null; a
                // Description whose Value is null still yields null.
                var date = string.Empty;
                if (this.Description != null)
                {
                    date = this.Description.Value;
                }
                return date;
            }
        }

    }
}
