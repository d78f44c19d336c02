/*
 * Declares a style property bag with an empty public constructor and no members of its own, so all
 * of its behaviour comes from StylePropertyBag.
 */
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.InformationSourceManager.Expressions.Quering;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class DataBoundStyle : StylePropertyBag
    {
        public DataBoundStyle()
        {
        }
    }
}
