/*
 * Pairs a group with its owning object and exposes a remove command. The command finds the owner's
 * public RemoveGroupCommand property by reflection and executes it with this group.
 */
namespace ObroMex.Core.Models.WorkingList.Wrappers
{
    public class GroupItemWrapper<T>
    {
        private readonly T _parent;
        public GroupItem Group { get; }

        public GroupItemWrapper(GroupItem group, T parent)
        {
            _parent = parent;
            Group = group;
        }
        
        /// <summary>
        /// Creates a new command on every read. It does nothing if the parent is null, has no such
        /// property, or the value is not an ICommand.
        /// </summary>
        public MvvmCross.Commands.IMvxCommand RemoveGroupCommand => 
            new MvvmCross.Commands.MvxCommand(() =>
            {
                ((_parent?.GetType().GetProperty("RemoveGroupCommand")?.GetValue(_parent)) as global::System.Windows.Input.ICommand)?.Execute(Group);
            });
    }
}
