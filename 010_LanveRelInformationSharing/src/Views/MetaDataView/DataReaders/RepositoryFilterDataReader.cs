/*
 * Fills a repository filter node's children synchronously from the metadata cache. The node's
 * filter dictionary selects the cached objects, which are then sorted by caption. The old children
 * are cleared, and each object is mapped to a set, calculated member or question node according to
 * its ObjectType string.
 */
using System;

using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using Prism.Runtime.Common.Collections;
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSourceManager.Cache;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSharing.Views.MetaDataView.DataReaders
{
	public class RepositoryFilterDataReader : IDataReader
	{
		public const string _Key = "DX.RepositoryFilterDataReader";

		public RepositoryFilterDataReader()
		{
		}

		/// <summary>
		/// Returns null for a set or calculation wrap whose Object is null, so the caller skips it,
		/// while a question wrap gets a node even without an Object; any other type throws.
		/// </summary>
		internal RepositoryDataNode CreateNode(CachedObjectWrap o)
		{
			if (o == null)
				throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("o");

			RepositoryDataNode rv = null;
			if (o.ObjectType.Equals(DimensionSetsNode._ObjectType))
			{
				if (o.Object != null)
				{
					rv = new SetNode(o);
				}
			}
			else if (o.ObjectType.Equals(DimensionCalculationsNode._ObjectType))
			{
				if (o.Object != null)
				{
					rv = new CalculatedMemberNode(o);
				}
			}
			else if (o.ObjectType.Equals(QuestionsNode._ObjectType))
			{
				rv = new QuestionNode(o);
			}
			else
			{
				throw new NotImplementedException(o.ObjectType + " not supported in DataExplorer");
			}
			return rv;
		}

		#region IDataReader Members

		/// <summary>
		/// False tells the caller that the children are complete when CreateNodes returns; the
		/// callback is not used by this reader.
		/// </summary>
		public bool Asynch
		{
			get { return false; }
		}

		public void CreateNodes(CustomTreeNode parent, EventHandler callback)
		{

			if (parent == null)
				throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("parent");
			if (!(parent is RepositoryFilterNode))
				throw Prism.Runtime.Base.Exceptions.TypeErrorException.Generate(parent.GetType(), typeof(RepositoryFilterNode));


			StringDictionary rfilter = (parent as RepositoryFilterNode).FilterData;
			CachedObjects objects = MetadataCache.Instance.GetWrappedObjects(rfilter);
			objects.SortByCaptionAccending();
			// Clearing first makes a repeated expansion replace the children instead of appending
			// a second copy.
			parent.Nodes.Clear();
			for (int i = 0; i < objects.Count; i++)
			{
				CustomTreeNode node = CreateNode(objects[i]);
				if (node != null)
					parent.Nodes.Add(node);
			}

		}

		public object Key
		{
			get { return _Key; }
		}

		#endregion
	}
}
