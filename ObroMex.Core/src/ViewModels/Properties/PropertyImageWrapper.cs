/*
 * Holds an image path and a data object of type T, and the save button is hidden from construction
 * onward. Save becomes enabled once Data is non-null. That check only runs when ImagePath is set,
 * because Data's setter does not trigger it.
 */
namespace ObroMex.Core.ViewModels.Properties
{
    public class PropertyImageWrapper<T> : PropertyWrapperBase where T : class
    {
        public override PropertyWrapperType PropertyType
        {
            get { return PropertyWrapperType.Image; }
        }
        protected override void ValidSaveButton()
        {
            IsSaveEnabled = Data != null;
        }

        #region vars
        string _imagePath;
        #endregion

        #region properties
        public T Data { get; set; }
        public string ImagePath
        {
            get
            {
                return _imagePath;
            }
            set
            {
                SetProperty(ref _imagePath, value);
                ValidSaveButton();
            }
        }

        #endregion

        public PropertyImageWrapper()
        {
            HideSaveButton = true;
        }
    }
}
