/*
 * Pairs a category value of type C with a settable list of T rows.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Infra.Interface
{
    public interface IGroupable<C, T>
    {
        C Category { get; set; } 
        List<T> Rows { get; set; }
    }
}
