using System;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.Host;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSharing.DimensionColorMapper;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    /// <summary>
    /// Contract for a member summary control's host, which supplies the data context and receives
    /// the member selection the user edits.
    /// </summary>
    public interface IMemberSummeryHost
    {
        #region Properties

        /// <summary>
        /// Lets the host decide, per assignable, whether the user may pick it.
        /// </summary>
        bool CanSelect(IAssignable assignable);

        /// <summary>
        /// Gets the dimension color mapper document associated with this member summery control.
        /// </summary>
        ColorScheme Scheme { get; }

        DataSourceDocument Datasource { get; }

        IDimension Dimensionality { get; }

        Prism.Runtime.AES.Host.Environment Environment { get; }

        /// <summary>
        /// The caption of the popup windows used to select new members to display on the summery, if the use decied to pop it.
        /// </summary>
        string MembersPopupCaption { get; }

        /// <summary>
        /// The selection currently shown; a changed selection comes back through
        /// InvokeMembersUpdated.
        /// </summary>
        AssignableCollection MemberSelection { get; }
        #endregion

        /// <summary>
        /// Called with the new selection once the user changes it, so the host can store it and
        /// refresh.
        /// </summary>
        void InvokeMembersUpdated(AssignableCollection newVals);
    }

    /// <summary>
    /// Contract for the host of the member selection popup: selection rules, current selection, and
    /// per-dimension custom items to offer.
    /// </summary>
    public interface IMembersPopupHost
    {
        #region Properties
        bool CanSelect(IAssignable assignable);
        AssignableCollection MemberSelection { get; }
        DataSourceDocument DatasourceDocument { get; }
        /// <summary>
        /// The Get methods return the custom aggregates, sets and expressions of one dimension, to
        /// list beside its regular members.
        /// </summary>
        Prism.Libraries.QuestionComposition.Data.MemberCollection GetCustomAggs(IDimension dim);
        SetCollection GetCustomSets(IDimension dim);
        AssignableCollection GetCustomExpressions(IDimension dim);
        #endregion
    }
}
