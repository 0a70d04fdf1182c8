/*
 * Shorthand base for view models that take a parameter and return an object result.
 */
using MvvmCross.ViewModels;

namespace ObroMex.Core.ViewModels
{
    public abstract class BaseViewModel<TParameter> : BaseViewModel<TParameter, object>
    {
        protected BaseViewModel()
        {
        }
    }
}
