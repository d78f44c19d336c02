/*
 * Query builder attribute that always selects GenericQueryBuilder and also carries a sorting panel
 * id and a sort type. It can be applied once per class and is inherited.
 */
using System;
using LanveRel.IntelliAppServices.Data;

namespace Prism.Service.Widgets.Data
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class GenericQueryBuilderAttribute : QueryBuilderAttribute
    {
        public GenericQueryBuilderAttribute()
            : base(typeof (GenericQueryBuilder))
        {
        }

        public string SortingPanel { get; set; }

        public SortTypes Sort { get; set; }
    }
}
