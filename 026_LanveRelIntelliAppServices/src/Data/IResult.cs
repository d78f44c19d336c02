/*
 * Declares an enumerable result whose values are read per SetItem, with membership and
 * intersection tests, an empty check, equality against another result, a settable WidgetData host,
 * assignable copying and a BeginIteration and EndIteration pair.
 */
using System.Collections;
using System.Collections.Generic;

using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.Tools;

namespace LanveRel.IntelliAppServices.Data
{
    public interface IResult : IEnumerable, Iobject
    {
        bool Contains(SetItem dataItem, object data);

        bool Contains(SetItem dataItem, IEnumerable<object> data);
        
        /// <summary>
        /// Besides the boolean, two out sequences hand back the given values found as intersection
        /// and those reported as missing.
        /// </summary>
        bool IntersectWith(SetItem dataItem, IEnumerable<object> data, out IEnumerable<object> intersection,out IEnumerable<object> missing);

        WidgetData Host
        {
            get;
            set;
        }

        IEnumerable<object> GetData(SetItem dataItem);

        bool IsEmpty
        {
            get;
        }

        bool Equals(IResult result);

        void BeginIteration();

        void EndIteration();
        void CopyAssignables(IAssignableCollection assignables);
    }
}
