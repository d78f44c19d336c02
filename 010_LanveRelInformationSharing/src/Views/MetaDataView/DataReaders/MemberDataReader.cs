/*
 * Expands a member node in the metadata tree by querying the members of the next-deeper level of
 * that member's dimension. A slicer built from the member restricts the query to that member. The
 * query and the caller's callback are handed to ProcessQueryWrap, which this reader shares with
 * the other MembersAbstractReader readers.
 */
using System;

using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;

namespace LanveRel.InformationSharing.Views.MetaDataView.DataReaders
{
	public class MemberDataReader : MembersAbstractReader, IDataReader
	{
		public const string _Key = "DX.MemberDataReader";

		public MemberDataReader(DataExplorer dexplorer)
			: base(dexplorer)
		{

		}

		#region IDataReader Members

		public bool Asynch
		{
			get { return true; }
		}

		public void CreateNodes(CustomTreeNode parent, EventHandler callback)
		{
			if (parent == null)
				throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("parent");
			if (!(parent is MemberNode))
				throw Prism.Runtime.Base.Exceptions.TypeErrorException.Generate(parent.GetType(), typeof(MemberNode));

			Libraries.QuestionComposition.Data.IMember member = (parent as MemberNode).Member as Libraries.QuestionComposition.Data.IMember;
			Libraries.QuestionComposition.Data.ILevel memberLevel = member.ParentLevel;
			Libraries.QuestionComposition.Data.IDimension dimension = member.ParentDimension;

			// Ordinal + 1 picks the level just below the member's, so a member on level 1 gets its
			// children from Levels[2]; the member therefore must not sit on the dimension's
			// deepest level.
			Libraries.QuestionComposition.Data.ILevel childLevel = dimension.Levels[memberLevel.Ordinal + 1];
			Libraries.QuestionComposition.Data.Slicers.ISlicer memberSlicer = Libraries.QuestionComposition.Data.Slicers.MemberSlicer.CreateFromMember(member);

			LevelQueryWrap lqw = new LevelQueryWrap(_dexplorer.Env, childLevel, memberSlicer);

			ProcessQueryWrap(parent, lqw, callback);
		}

		public object Key
		{
			get { return _Key; }
		}

		#endregion
	}
}
