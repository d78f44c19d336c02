/*
 * Expands a set node. A group set has its children built directly from its own member list inside
 * one tree update. Any other set is evaluated through the asynchronous query path shared with
 * MembersAbstractReader.
 */
using System;

using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;

using LanveRel.IntelliAppServices.Query;

namespace LanveRel.InformationSharing.Views.MetaDataView.DataReaders
{
	public class SetDataReader : MembersAbstractReader, IDataReader
	{
		public const string _Key = "DX.SetDataReader";

		public SetDataReader(DataExplorer dexplorer)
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
			if (!(parent is SetNode))
				throw Prism.Runtime.Base.Exceptions.TypeErrorException.Generate(parent.GetType(), typeof(SetNode));


			Libraries.QuestionComposition.Data.Sets.Set set = (parent as SetNode).GetOriginalSet();

			// A group set only gets children when its "Members Of The Same Dimension" parameter is
			// assigned, using the first level from GetLevels; otherwise the node stays empty after
			// the clear, and this branch never invokes the callback.
			if (set.IsGroup)
			{
				_dexplorer.Tree.BeginUpdate();
				parent.Nodes.Clear();
				if (set.Members.Parameters["Members Of The Same Dimension"].IsAssigned)
				{
					LoadMembers(set.Members.Members, parent, set.Members.GetLevels()[0]);
				}
				_dexplorer.Tree.EndUpdate();
			}
			else
			{
				SetQueryWrap lqw = new SetQueryWrap(_dexplorer.Env, set);


				ProcessQueryWrap(parent, lqw, callback);
			}
		}

		public object Key
		{
			get { return _Key; }
		}

		#endregion
	}
}
