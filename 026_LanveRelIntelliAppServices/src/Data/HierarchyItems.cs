/*
 * Child list owned by a host node that keeps each child's Parent in step with membership. Added or
 * replacing items get the host as parent, and removed or replaced items get null. Serialization
 * writes a "count" attribute followed by each child in order, and Deserialize reads the same
 * number of children back.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Set = Prism.Libraries.QuestionComposition.Data.Sets.Set;

namespace LanveRel.IntelliAppServices.Data
{
	public class HierarchyItems : BindableCollection<HierarchyItem>, Iobject
    {
		private HierarchyItem _host;

		public HierarchyItems( HierarchyItem host )
		{
			PrismNullArgumentException.VerifyNotNull( host, "host" );

			this._host = host;
		}

		#region Overrides of ObservableCollection<HierarchyItem>

		protected override void OnCollectionChanged( NotifyCollectionChangedEventArgs e )
		{
			base.OnCollectionChanged( e );

			// OldItems is checked for null because collection-changed events are not guaranteed to
			// carry old items for every action.
			if( e.Action == NotifyCollectionChangedAction.Remove ||
				e.Action == NotifyCollectionChangedAction.Reset ||
				e.Action == NotifyCollectionChangedAction.Replace )
			{
				if( e.OldItems != null )
				{
					foreach( var item in e.OldItems.OfType<HierarchyItem>() )
					{
						item.Parent = null;
					}
				}
			}

			if( e.Action == NotifyCollectionChangedAction.Add ||
				e.Action == NotifyCollectionChangedAction.Replace )
			{
				foreach( var item in e.NewItems.OfType<HierarchyItem>() )
				{
					item.Parent = this._host;
				}
			}
		}

		#endregion

		#region Implementation of Iobject

		public virtual void Deserialize( XmlTextReader reader, Dictionary<string, string> attributes, string ssid )
		{
			// A missing or non-positive count reads no children. Each child is added through Add,
			// so its Parent is set.
			var count = attributes[ "count" ].GetIntValue();
			if( count > 0 )
			{
				for( var i = 0; i < count; i++ )
				{

					this.Add( ( HierarchyItem )IobjectTools.Create( reader, ssid ) );
				}
			}
		}

		public virtual void GetAttributes( Dictionary<string, string> attributes )
		{
			attributes[ "count" ] = this.Count.GetStringValue();
		}

		public virtual void Serialize( XmlTextWriter writer, string ssid )
		{
			// Children are written in index order, the same order Deserialize adds them back.
			for( var i = 0; i < this.Count; i++ )
			{
				this[ i ].Save( writer, ssid );
			}
		}

		#endregion
	}
}
