/*
 * Pairs each view model type with the view type that presents it.
 */
using System;

namespace ObroMex.Core.IProviders
{
    public interface ICustomPresenter //register the View
    {
        void Register(Type viewModelType, Type viewType);
    }
}
