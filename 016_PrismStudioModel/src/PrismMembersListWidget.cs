/*
 * Adapts a members list document to the PrismMembersWidget members. The metadata item and
 * dimensionality come from the first item of the data's ListPanel. The member captions come from
 * the member items of the query result when that result is an ArrayResult, and the selection comes
 * from the SelectionPanel. Select turns captions into the IMember objects of the matching result
 * items, replaces the panel's selection with them, and then calls UpdateUI.
 */
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data;

namespace Prism.StudioModel
{
    [WidgetDataModel(typeof(MemberListDataModel))]
    [UnderlyingWidgets(typeof(MembersListDocument))]
    public sealed class PrismMembersListWidget : PrismMembersWidget
    {
        #region Constructor

        internal PrismMembersListWidget(MembersListDocument widget)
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
                // Only the first ListPanel item counts; with no items the caption is null.
                var dataPanelItem = UnderlyingList.Data.Panels.Get<LanveRel.IntelliAppServices.Data.Panels.ListPanel>().Items.FirstOrDefault();

                return dataPanelItem == null ? null : dataPanelItem.Caption;
            }
        }

        public override string Dimensionality
        {
            get
            {
                VerifyNotDisposed();
                var dataPanelItem = UnderlyingList.Data.Panels.Get<LanveRel.IntelliAppServices.Data.Panels.ListPanel>().Items.FirstOrDefault();

                return dataPanelItem == null ? null : dataPanelItem.Dimensionality.Caption;
            }
        }

        public override IEnumerable<string> Members
        {
            get
            {
                VerifyNotDisposed();
                // A query result that is missing or of another type gives an empty sequence. Only
                // items with IsMemberItem set contribute captions.
                var result = UnderlyingList.Data.QueryResult as LanveRel.IntelliAppServices.Data.Results.ArrayResult;

                return result == null
                    ? Enumerable.Empty<string>()
                    : result
                       .Where(item => item.IsMemberItem)
                       .Select(item => item.Caption);

            }
        }

        public override IEnumerable<string> SelectedMembers
        {
            get
            {
                VerifyNotDisposed();
                return UnderlyingList.SelectionPanel.SelectedMembers
                    .Select(m => m.Caption);
            }
        }

        public override void ClearSelection(bool refreshWidgets)
        {
            VerifyNotDisposed();
            UnderlyingList.SelectionPanel.ClearSelection(SelectionChangedSources.None, true, true, refreshWidgets);
        }

        public override void Select(IEnumerable<string> members, bool refreshWidgets)
        {
            VerifyNotDisposed();
            // A null caption list forces result to null, which sends control into the
            // empty-candidate branch below.
            var result = members == null ? null : UnderlyingList.Data.QueryResult as LanveRel.IntelliAppServices.Data.Results.ArrayResult;

            IEnumerable<Libraries.QuestionComposition.Data.IMember> selectedCandidates;
            if (result == null || result.IsEmpty)
            {
                selectedCandidates = new List<Libraries.QuestionComposition.Data.IMember>();
            }
            else
            {
                // Distinct prevents ToDictionary throwing on repeated captions; a null caption
                // would still throw.
                var hashedMemberCaptions = members.Distinct().ToDictionary(m => m);
                // ResultObject is cast with `as`, so a matching item whose object is not an
                // IMember adds null to the candidates. Result order is kept.
                selectedCandidates = from item in result
                                     where item.IsMemberItem && hashedMemberCaptions.ContainsKey(item.Caption)
                                     select item.ResultObject as Libraries.QuestionComposition.Data.IMember;
            }

            // ReplaceSelection is called in every case, including with an empty candidate list.
            UnderlyingList.SelectionPanel.ReplaceSelection(selectedCandidates, true, true, refreshWidgets);
            UpdateUI();
        }

        #endregion

        #endregion


        #region Privates

        /// <summary>
        /// A direct cast, so an UnderlyingModel of any other type throws InvalidCastException.
        /// </summary>
        internal MembersListDocument UnderlyingList { get { return (MembersListDocument)UnderlyingModel; } }

        #endregion
    }
}
