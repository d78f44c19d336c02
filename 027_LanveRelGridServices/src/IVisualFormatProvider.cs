#region Using directives

#region .NET Framework 4

using System.Collections.Generic;

#endregion


#region Prism Enterprise Libraries

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.InformationSourceManager.DataFormatting;

#endregion

#endregion

namespace LanveRel.GridServices
{
    //It makes providing visual formats non-confusing for the single and the 
    //aggregate items

    //The template may provide visual information for a single member (dimension,
    //calculated member or custom member) or for an aggregate item (measure,
    //aggregator, group levle, group criteria etc)

    //The Matrix range is the designated target for visual formatting( drilling
    //point)that matches the single item or a group (hierarchy-level-member-aggregator
    //specification)
    public interface IVisualFormatProvider
    {
        /// <summary>
        /// One item can yield several formats, for example for a single member or for an aggregate
        /// item. The sequence may also be empty.
        /// </summary>
        IEnumerable<VisualFormat> GetFormats(IAssignable item);
    }
}
