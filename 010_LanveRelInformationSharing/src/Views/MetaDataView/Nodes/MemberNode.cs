/*
 * This is a tree node that wraps a single dimension member, held in Tag. Its key is the parent
 * node's key plus the member's unique name. The static GetKey and GetCaption helpers are also used
 * by CalculatedMemberNode, so captions and the default marker are consistent across both kinds of
 * node.
 */
using System;
using LanveRel.InformationSourceManager;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.Repository.Interfaces;
using LanveRel.RepositoryServices;
using Prism.Runtime.Base.Exceptions;
using System.Drawing;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes {
	public class MemberNode : CustomTreeNode, IDataExplorerNode, IMemberNode {

		internal MemberNode(CustomTreeNode parentNode, Prism.Libraries.QuestionComposition.Data.IMember mem)
			: this(parentNode, mem, ISImages.GetMemberImageSmall(mem)) {
		}

		/// <summary>
		/// When img is null, the standard member image is used. The expansion indicator appears
		/// only when the dimension has more than two levels and the member has children. A
		/// dimension with exactly two levels therefore never shows it.
		/// </summary>
		internal MemberNode(CustomTreeNode parentNode, Prism.Libraries.QuestionComposition.Data.IMember mem, System.Drawing.Image img)
			: base(GetCaption(mem)) {
			this.Key = GetKey(parentNode, mem);
			this.Tag = mem;

			SelectionFilter = "DX.Filters.Member";

			if (img != null)
				this.Image = img;
			else
				this.Image = ISImages.GetMemberImageSmall(mem);

			ShowExpansionIndicator = mem.ParentDimension.Levels.Count > 2 && mem.HasChildren;

			ReaderKey = "DX.MemberDataReader";

		}

		#region Static
		/// <summary>
		/// For example, a parent key of "Dim" and a member unique name of "[A]" give "Dim.[A]".
		/// </summary>
		public static string GetKey(CustomTreeNode node, Libraries.QuestionComposition.Data.IMember mem) {
			return node.Key + "." + mem.UniqueName;
		}

		/// <summary>
		/// A null member throws. An AllMember gets its caption from AllMemberNode, and the
		/// dimension's default member, matched by UniqueID, gets " (default)" appended.
		/// </summary>
		public static string GetCaption(Libraries.QuestionComposition.Data.IMember mem) {
			PrismNullArgumentException.VerifyNotNull(mem, "mem");

			string cap = mem.Caption;
			if (mem is AllMember)
				cap = AllMemberNode.GetAllMemberCaption(mem as AllMember);
			if (mem.ParentDimension.DefaultMember != null && mem.ParentDimension.DefaultMember.UniqueID.Equals(mem.UniqueID))
				return cap + " (default)";
			return cap;
		}
		#endregion Static

		/// <summary>
		/// This sets the raw member caption, so it leaves out the default suffix and the AllMember
		/// caption that GetCaption would apply.
		/// </summary>
		internal void RefreshCaption() {
			this.Caption = Member.Caption;
		}

		#region IMemberNode Members

		public void UpdateMember(Libraries.QuestionComposition.Data.IMember m) {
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


		public string MemberUniqueId {
			get { return Member.UniqueID; }
		}

		public Libraries.QuestionComposition.Data.IMember Member {
			get { return Tag as IMember; }
		}

		/// <summary>
		/// Calculated members are compared with the default member by UniqueID, while other members
		/// are compared with Equals. The result is false when the dimension has no default member.
		/// </summary>
		public bool IsDefault {
			get {
				if (Member.ParentDimension.DefaultMember == null)
					return false;
				if (Member is CalculatedMember)
					return (Member as CalculatedMember).ParentDimension.DefaultMember.UniqueID.Equals(Member.UniqueID);
				return Member.ParentDimension.DefaultMember.Equals(Member);
			}
		}
		#endregion

	}
}
