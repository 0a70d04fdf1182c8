/*
 * Pairs a Category with its list of property rows, exposed through IGroupable<Category,
 * PropertyWrapperBase>.
 */
using System.Collections.Generic;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Infra.Interface;
using ObroMex.Core.ViewModels.Properties;

namespace ObroMex.Core.Models.Details
{
    public class DetailWrapper : IGroupable<Category, PropertyWrapperBase>
    {
        public Category Category { get; set; }

        public List<PropertyWrapperBase> Rows { get; set; }
    }
}
