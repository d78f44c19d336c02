/*
 * Declares AssignableHandler, a callback that receives one IAssignable and returns nothing.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.InformationSharing.CanvasViews.Sheet;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    public delegate void AssignableHandler(IAssignable assignable);
}
