/*
 * Bindable pair of a caption and a model of type T, for pickers and suggestion lists, with
 * equality defined over both.
 */
using ObroMex.Core.Models.Search;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.Infra
{
    public class SelectItemModel<T> : MvxNotifyPropertyChanged
    {
        private string _caption;

        private T _model;
        
        public T Model
        {
            get => _model; 
            set => SetProperty(ref _model, value); 
        }

        public string Caption
        {
            get => _caption; 
            set => SetProperty(ref _caption, value); 
        }

        /// <summary>
        /// Plain property with no change notification, and it plays no part in equality.
        /// </summary>
        public int Index { get; set; }

        public override string ToString()
        {
            return Caption;
        }

        /// <summary>
        /// When this item has a Model, equality needs both equal captions and equal models. When
        /// its Model is null, equal captions are enough. A non-SelectItemModel or null argument is
        /// never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as SelectItemModel<T>;
            if (item == null)
            {
                return false;
            }
            else
            {
                if (Model != null)
                {
                    if (item.Caption == Caption)
                        return item.Model.Equals(Model);
                    return false;
                }
                else
                {
                    return item.Caption == Caption;
                }
            }
        }

        /// <summary>
        /// Hashes the model when present, otherwise the caption, and returns 0 when both are null.
        /// </summary>
        public override int GetHashCode()
        {
            if (Model != null)
            {
                return Model.GetHashCode();
            }
            else
            {
                return Caption?.GetHashCode() ?? 0;
            }
        }
    }
}
