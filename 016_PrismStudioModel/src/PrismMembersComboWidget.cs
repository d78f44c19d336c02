/*
 * Adapts a members combo box document to the PrismMembersWidget members. Every member calls
 * VerifyNotDisposed and then works through UnderlyingCombo, which is the base model cast to
 * MembersComboBoxDocument. Available members are the IMember values in the first parameter of the
 * set's Members. Select matches those values against the given captions and passes the matches to
 * the combo, then calls UpdateUI.
 */
using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSharing.Documents;
using System.Collections.Generic;
using System.Linq;

namespace Prism.StudioModel
{
    [UnderlyingWidgets(typeof(MembersComboBoxDocument))]
    [WidgetDataModel(typeof(MemberListDataModel))]
    public sealed class PrismMembersComboWidget : PrismMembersWidget
    {
        #region Constructor

        internal PrismMembersComboWidget(MembersComboBoxDocument widget)
            : base(widget)
        {
        }

        #endregion


        #region Publics

        #region Inherited from PrismMembersWidget

        public override string MetadataItem
        { 
            get 
            {
                VerifyNotDisposed();

                // Returns null when the combo has no set.
                return UnderlyingCombo.Set == null
                    ? null
                    : UnderlyingCombo.Set.Caption;
            }
        }

        public override string Dimensionality
        {
            get
            {
                VerifyNotDisposed();

                return UnderlyingCombo.Set == null
                    ? null
                    : UnderlyingCombo.Set.Dimensionality.Caption;
            }
        }

        public override IEnumerable<string> Members 
        { 
            get
            {
                VerifyNotDisposed();

                // A missing set, a missing Members, or Members whose IsValid is false yields an
                // empty list instead of null.
                if (UnderlyingCombo.Set == null || UnderlyingCombo.Set.Members == null || !UnderlyingCombo.Set.Members.IsValid)
                {
                    return new List<string>(0);
                }

                // Values that are not IMember are dropped by OfType. The LINQ query is deferred,
                // so the set is read when the sequence is enumerated, not when the property is
                // read.
                return UnderlyingCombo.Set.Members.Parameters[0].Value
                       .OfType<Libraries.QuestionComposition.Data.IMember>()
                       .Select(m => m.Caption);
            }
        }

        public override IEnumerable<string> SelectedMembers 
        { 
            get
            {
                VerifyNotDisposed();

                if (UnderlyingCombo.CurrentSelection == null)
                {
                    return Enumerable.Empty<string>();
                }

                // When the total is selected, the result is one element: the set's own caption.
                // Otherwise each IMember in the current selection contributes its caption.
                return UnderlyingCombo.IsTotalSelected
                       ? new[] { UnderlyingCombo.Set.Caption }
                       : UnderlyingCombo.CurrentSelection
                          .OfType<Libraries.QuestionComposition.Data.IMember>()
                          .Select(m => m.Caption);
            }
        }

        public override void ClearSelection(bool refreshWidgets)
        {
            VerifyNotDisposed();
            // After clearing, an "Element_Refresh" context command is created and executed on the
            // combo. The list widget's ClearSelection has no such step.
            UnderlyingCombo.ClearSelection(SelectionChangedSources.None, true, true, refreshWidgets);
            UnderlyingCombo.CreateContextCommand("Element_Refresh").Execute();
        }

        public override void Select(IEnumerable<string> members, bool refreshWidgets)
        {
            VerifyNotDisposed();

            IEnumerable<Libraries.QuestionComposition.Data.IMember> selectedCandidates;
            // A null caption list or an unusable set leaves an empty candidate list, and
            // SelectMembers is still called with it.
            if (members == null || UnderlyingCombo.Set == null || UnderlyingCombo.Set.Members == null || !UnderlyingCombo.Set.Members.IsValid)
            {
                selectedCandidates = new List<Libraries.QuestionComposition.Data.IMember>();
            }
            else
            {
                // Distinct stops ToDictionary throwing on repeated captions: {"A","A","B"} becomes
                // two keys. A null caption would still throw, because dictionary keys cannot be
                // null.
                var hashedMemberCaptions = members.Distinct().ToDictionary(p => p);
                // Candidates follow the set's member order, not the order of the captions.
                // Captions with no matching member are ignored, and the query only runs when
                // SelectMembers enumerates it.
                selectedCandidates = UnderlyingCombo.Set.Members.Parameters[0].Value
                    .OfType<Libraries.QuestionComposition.Data.IMember>()
                    .Where(m => hashedMemberCaptions.ContainsKey(m.Caption));
            }

            UnderlyingCombo.SelectMembers(selectedCandidates, refreshWidgets);

            UpdateUI();
        }

        #endregion

        #endregion


        #region Privates

        /// <summary>
        /// A direct cast, so an UnderlyingModel of any other type throws InvalidCastException.
        /// </summary>
        internal MembersComboBoxDocument UnderlyingCombo { get { return (MembersComboBoxDocument)UnderlyingModel; } }

        #endregion
    }
}
