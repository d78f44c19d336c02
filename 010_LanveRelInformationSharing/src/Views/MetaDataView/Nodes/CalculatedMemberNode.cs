/*
 * This is a tree node for a calculated member backed by a cached repository object. The
 * CachedObjectWrap is kept in Tag, the original member is read from it, and a clone is requested
 * from the cache only when GetClonedMember is called. The node follows the same IMemberNode
 * contract as MemberNode.
 */
using System;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Cache;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.AES.Commands;
using LanveRel.RepositoryServices;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.Visualization.CustomControls.CustomTree;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes {
	public class CalculatedMemberNode : RepositoryDataNode, IDataExplorerNode, IMemberNode {

		/// <summary>
		/// Passing false skips the repository type image, because a calculation image is set below.
		/// The caption comes from MemberNode.GetCaption, so a default member gets the " (default)"
		/// suffix.
		/// </summary>
		internal CalculatedMemberNode(CachedObjectWrap o)
			: base(o, false) {
			this.Tag = o;
			
			ShowExpansionIndicator = false;

			SelectionFilter = "DX.Filters.Member";

			AllowMultiSelection = true;

			this.Caption = MemberNode.GetCaption(GetOriginalMember());
			this.Image = ISImages.GetCalculationImageSmall(GetOriginalMember());

		}

		public CalculatedMember GetOriginalMember() {
			return this.CachedObject.Object as CalculatedMember;
		}

		public CalculatedMember GetClonedMember() {
			return this.CachedObject.GetCloneCachedObject() as CalculatedMember;
		}

		/// <summary>
		/// If m is this node's own member, the search stops here after reassigning the caption.
		/// Otherwise it is forwarded recursively to every child that implements IMemberNode.
		/// </summary>
		public void UpdateMember(Prism.Libraries.QuestionComposition.Data.IMember m) {
			if (Member == m) {
				Caption = Caption;
				return;
			}

			if (HasNodes) {
				for (int i = 0; i < Nodes.Count; i++) {
					if (Nodes[i] is IMemberNode)
						(Nodes[i] as IMemberNode).UpdateMember(m);
				}
			}
		}


		/// <summary>
		/// The check compares references first, then returns false when the dimension has no
		/// default member, and finally compares UniqueIDs.
		/// </summary>
		public bool IsDefault {
			get {
				CalculatedMember cm = this.CachedObject.Object as CalculatedMember;
				if (cm == null)
					return false;

				if (cm == cm.ParentDimension.DefaultMember)
					return true;

				if (cm.ParentDimension.DefaultMember == null)
					return false;

				return cm.ParentDimension.DefaultMember.UniqueID.Equals(cm.UniqueID);
			}
		}

		#region IMemberNode Members

		/// <summary>
		/// Unlike MemberNode, this returns the cache key of the wrapped object rather than the
		/// member's UniqueID.
		/// </summary>
		public string MemberUniqueId {
			get { return base.CachedObject.Key; }
		}

		public Libraries.QuestionComposition.Data.IMember Member {
			get { return GetOriginalMember(); }
		}

		#endregion
	}

}
