/*
 * Holds a badge's type, title and color. HasBadge tracks whether the title is non-empty.
 */
using ObroMex.Core.Enums;

namespace ObroMex.Core.Models.Reports.Client
{
    public class BadgeWrapper
    {
        private string _badgeTitle;
        private string _badgeColor;
        private bool _hasBadge;

        public BadgeType BadgeType { get; set; }

        public string BadgeTitle
        {
            get => _badgeTitle;
            set
            {
                // Each title assignment resets HasBadge: null or empty turns it off, any other
                // text turns it on. A later direct HasBadge assignment still overrides this.
                _badgeTitle = value;
                HasBadge = !string.IsNullOrEmpty(_badgeTitle);
            }
        }

        public string BadgeColor
        {
            get => _badgeColor;
            set => _badgeColor = value;
        }

        public bool HasBadge
        {
            get => _hasBadge;
            set => _hasBadge = value;
        }
    }
}
