/*
 * Builds a developer gallery of the app's colours, PNG icons and vector icons by reading the
 * public fields of Colors, IconNames and IconVectors through reflection. When the view appears,
 * the vector and image lists are filled first, and then the grouped list is built from a fresh
 * colour list, a fresh PNG list and the existing VectorList. Every list setter raises a change for
 * all properties, so each assignment refreshes every binding. Three commands show sample
 * notifications: an error dialog, a done notice and the network error banner.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Infra;
using static ObroMex.Core.Infra.AppConsts;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Infra.Interface;
using ObroMex.Core.Resources;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.Dev
{
    /// <summary>
    /// One gallery entry; IconFileName holds the colour value for colour entries and the file name
    /// for images.
    /// </summary>
    public class ResourcesItem
    {
        /// <summary>
        /// ResType is set only here and has no setter, so an entry cannot change its kind after it
        /// is created.
        /// </summary>
        public ResourcesItem(ResourceType resType)
        {
            ResType = resType;
        }
        public string IconFileName { get; set; }
        public string IconConstName { get; set; }
        public ResourceType ResType { get; }
    }

    /// <summary>
    /// Category names one section of the gallery, and Rows holds that section's entries in the
    /// order they were built.
    /// </summary>
    public class ResourcesGroup : IGroupable<string, ResourcesItem>
    {
        public ResourcesGroup(string category, List<ResourcesItem> rows)
        {
            Category = category;
            Rows = rows;
        }

        public string Category { get; set; }
        public List<ResourcesItem> Rows { get; set; }
    }

    public class ResourcesViewModel : BaseViewModel<InitParams>
    {
        #region Properties

        private List<ResourcesItem> _vectorList;

        /// <summary>
        /// Each setter raises change for every property, so one assignment refreshes all bound
        /// lists.
        /// </summary>
        public List<ResourcesItem> VectorList
        {
            get => _vectorList;
            set
            {
                _vectorList = value;
                RaiseAllPropertiesChanged();
            }
        }

        private List<ResourcesGroup> _resourcesGroup;

        public List<ResourcesGroup> ResourcesGroup
        {
            get => _resourcesGroup;
            set
            {
                _resourcesGroup = value;
                RaiseAllPropertiesChanged();
            }
        }

        private List<ResourcesItem> _imageList;

        public List<ResourcesItem> ImageList
        {
            get => _imageList;
            set
            {
                _imageList = value;
                RaiseAllPropertiesChanged();
            }
        }

        #endregion

        /// <summary>
        /// Each appearance rebuilds all three lists from reflection, so returning to the view
        /// creates new lists rather than adding to the old ones.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Must run before InitResourceGroup, which reads VectorList for its "Vector" group.
            InitVectorList();
            InitImageList();
            InitResourceGroup();
            
        }

        private void InitResourceGroup()
        {
            // Sections are listed as Color, PNG, Vector in that order; the Vector section holds
            // the same list object as VectorList, not a copy.
            ResourcesGroup = new List<ResourcesGroup>
            {
                new ResourcesGroup("Color", InitColorsList()),
                new ResourcesGroup("PNG", InitPNGList()),
                new ResourcesGroup("Vector", VectorList),
            };
        }

        private List<ResourcesItem> InitColorsList()
        {
            List<ResourcesItem> resourcesItems = new List<ResourcesItem>();
            // This instance is used only to call GetType; its field values are read through
            // reflection below.
            var colors = new Colors();

            // Public fields only; colours exposed as properties are not listed.
            var colorProps = colors.GetType().GetFields();

            foreach (var color in colorProps)
            {
                // Fields are static, so the argument passed to GetValue is ignored; fields that
                // are not strings are skipped by the cast.
                var item = color.GetValue(color.Name) as string;
                if (item != null)
                {
                    resourcesItems.Add(new ResourcesItem(ResourceType.Color)
                        {IconFileName = item, IconConstName = color.Name});
                }

            }
            // Sorted by constant name; the vector and PNG lists keep field declaration order.
            return resourcesItems.OrderBy(c => c.IconConstName).ToList();
        }

        private void InitVectorList()
        {
           List<ResourcesItem> resourcesItems  = new List<ResourcesItem>();
           var icons = new IconVectors();

           // Fields come back in declaration order, and no sorting is applied, so the list keeps
           // that order.
           var fields = icons.GetType().GetFields();

           foreach (var field in fields)
           {
               // The direct cast expects every public field to be a string; a field of another
               // type throws here, whereas the colour list skips such fields.
               resourcesItems.Add(new ResourcesItem(ResourceType.Image)
                   {IconFileName = (string) field.GetValue(field.Name), IconConstName = field.Name});
           }
           // This raises a change for every property while ResourcesGroup still holds the previous
           // list or null; InitResourceGroup refreshes it later.
           VectorList = resourcesItems;
        }

        private List<ResourcesItem> InitPNGList()
        {
            List<ResourcesItem> resourcesPng = new List<ResourcesItem>();
            // This reads the same IconNames fields as InitImageList, so each PNG entry appears
            // both in this section and in ImageList.
            var fields = typeof(IconNames).GetFields();
            foreach (var filed in fields)
            {
                resourcesPng.Add(new ResourcesItem(ResourceType.Image)
                    {IconFileName = (string) filed.GetValue(filed.Name), IconConstName = filed.Name});
            }

            return resourcesPng;
        }

        private void InitImageList()
        {
            
            List<ResourcesItem> resourcesItems = new List<ResourcesItem>();
            var icons = typeof(IconNames).GetFields();
            var iconVectors = typeof(IconVectors).GetFields();

            // Union removes only identical FieldInfo objects; fields of the two types never match,
            // so entries with the same name both appear.
            var allIconNames = icons.Union(iconVectors);

            foreach (var iconName in allIconNames)
            {
                // Entries keep Union's order: every IconNames field first, then the IconVectors
                // fields.
                resourcesItems.Add(new ResourcesItem(ResourceType.Image)
                    {IconFileName = (string) iconName.GetValue(iconName.Name), IconConstName = iconName.Name});
            }
            ImageList = resourcesItems;
        }
        #region Command

        private ICommand _showErrorCommand;
        public ICommand ShowErrorCommand
        {
            get
            {
                // The command is created on the first read and cached, so every binding gets the
                // same instance.
                _showErrorCommand = _showErrorCommand ?? new MvxCommand(OnShowErrorCommand);
                return _showErrorCommand;
            }
        }

        private void OnShowErrorCommand()
        {
            // The title and message are fixed text and are the same on every call, whatever the
            // screen shows.
            AppServices.NotifyUserProvider.ShowError("Invalid Event",
                "A Calving event cannot be added before or at the same time as the last calling event");
        }
        private ICommand _showDoneCommand;
        public ICommand ShowDoneCommand
        {
            get
            {
                _showDoneCommand = _showDoneCommand ?? new MvxCommand(OnShowDoneCommand);
                return _showDoneCommand;
            }
        }

        private void OnShowDoneCommand()
        {
            // Takes no arguments, so the provider decides what the done notice shows.
            AppServices.NotifyUserProvider.ShowDone();
        }

        private ICommand _showNetWorkErrorCommand;

        public ICommand ShowNetWorkErrorCommand
        {
            get
            {
                // An async command, so the awaited delay in the handler runs as part of the
                // command's task.
                _showNetWorkErrorCommand =
                    _showNetWorkErrorCommand ?? new MvxAsyncCommand(OnShowNetWorkErrorCommand);
                return _showNetWorkErrorCommand;
            }
        }
        private async Task OnShowNetWorkErrorCommand()
        {
            AppServices.NotifyUserProvider.ShowHideNetWorkError(false);
            // The network error banner stays on for five seconds, then is hidden.
            await Task.Delay(5000);
            AppServices.NotifyUserProvider.ShowHideNetWorkError(true);
        }
        #endregion
    }
}
