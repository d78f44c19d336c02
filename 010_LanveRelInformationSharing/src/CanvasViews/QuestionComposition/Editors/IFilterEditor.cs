/*
 * Declares the contract a filter editor offers its criteria elements: the parent slicer and filter
 * documents, the environment and host, and operations to add, insert, remove and update criteria
 * and criteria groups. Some operations are Fire-prefixed and some act directly. The file also
 * declares a host exposing the slicer being edited, and a byte enum choosing intersection or union
 * for multiple inputs.
 */
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors
{
    public interface IExceptionSummeryHost
    {
        ISlicer EditedSlicer { get; }
    }

    public interface IFilterEditor
    {
        SlicerDocument ParentSlicerDocument { get; }
        FilterDocument ParentFilterDocument { get; }
        bool GiveContextToCriterias { get; }
        Environment Env { get; }
        void InvokeDimensionalityAssigned(IDimension dimensionality);
        void FireAddCriteria(OperatorBase criteria, string id, int index);
        void FireRemoveCriteria(CriteriaElementBase criteria, string id);
        bool UpdateMinWidth(int newMinWidth, IMinimizableElement caller);
        ISlicerEditorsHost ParentElement { get; }
        void FireAddGroup(AndOperator group);
        void FireRemoveGroup(CriteriaGroup group);
        /// <summary>
        /// Two overloads let a group be removed either by its string id or by the CriteriaGroup
        /// object itself.
        /// </summary>
        void RemoveCriteriaGroup(string id);
        void RemoveCriteriaGroup(CriteriaGroup group);
        void InsertCriteriaGroup(int index, AndOperator andOp);
        void AddCriteriaGroup(AndOperator andOp);
        /// <summary>
        /// Criteria are addressed by the string id of their group plus a position within it.
        /// </summary>
        void InsertCriteria(string groupEID, int index, OperatorBase op);
        void RemoveCriteria(string groupEID, OperatorBase op);
        void FireUpdateCriteria(CriteriaDocument doc, OperatorBase op);
        void FireSetCriteriaParameter(CriteriaDocument doc, int index, IAssignable val, string opId);
    }

    /// <summary>
    /// Byte-backed, with Intersection as 0 and Union as 1, so a default-initialized value is
    /// Intersection.
    /// </summary>
    public enum MultipleInputType : byte { Intersection, Union }
}
