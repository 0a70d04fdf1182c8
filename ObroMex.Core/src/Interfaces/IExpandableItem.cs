/*
 * An expandable list item. IsExpended holds its state and CanExpand whether it may expand. It
 * carries short and long text, icons and titles, a click command and an expand command.
 */
using System.Windows.Input;

namespace ObroMex.Core.Interfaces
{
    public interface IExpandableItem
    {
        bool IsExpended { get; set; }

        bool CanExpand { get; set; }

        string Name { get; set; }

        string ShortText { get; set; }

        string LongText { get; set; }

        string ButtonIcon { get; set; }

        // לצרכי תצוגה פנימית
        string ExternalTitle { get; set; }

        string LeftIcon { get; set; }

        ICommand ItemClick { get; }

        ICommand ExpandCommand { get; }
    }
}
