/*
 * Adds a bindable TextColor string to SelectItemModel. Equality and hashing still come only from
 * the base Caption and Model.
 */
namespace ObroMex.Core.Models.Infra
{
    public class SelectItemExtendedModel<T> : SelectItemModel<T>
    {
        private string _textColor;

        public string TextColor
        {
            get { return _textColor; }
            set { SetProperty(ref _textColor, value); }
        }
    }
}
