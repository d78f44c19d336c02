/*
 * This is the base class for tree nodes backed by a CachedObjectWrap, which is stored in Tag. The
 * caption and key come from the wrapper. When autoLoadImage is true, the image is chosen by the
 * wrapper's object type.
 */
using System;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.RepositoryServices;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.Repository.Interfaces;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes {
	public abstract class RepositoryDataNode : CustomTreeNode {

		internal RepositoryDataNode(CachedObjectWrap o, bool autoLoadImage)
			: base(o.Caption, o.Key) {
			if(autoLoadImage)
				Image = RepositoryImages.GetImage(o.ObjectType);
			Tag = o;
		}

		internal RepositoryDataNode(CachedObjectWrap o)
			: this(o, true) {
		}

		/// <summary>
		/// This is true when the wrapper currently holds a non-null Object.
		/// </summary>
		public bool HasLiveObject {
			get { return !(this.CachedObject.Object == null); }
		}

		/// <summary>
		/// This returns null if Tag has since been set to anything other than a CachedObjectWrap.
		/// </summary>
		public CachedObjectWrap CachedObject {
			get {
				return Tag as CachedObjectWrap;
			}
		}
	}
}
