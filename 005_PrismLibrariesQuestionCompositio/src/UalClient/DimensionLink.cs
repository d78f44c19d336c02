/*
 * Links a dimension from one data source with a dimension from another, holding a collection of
 * level-pair items and a key that does not depend on order. The constructor rejects time/non-time
 * pairs, builds the key and subscribes to the items' modification event, so every added or set
 * item is checked against the two dimensions. Lookup methods report which end belongs to a given
 * data source, and UpdateItems merges items from another link through the same check.
 */
using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
namespace Prism.Libraries.QuestionComposition.UalClient
{
	/// <summary>
	/// Describes a link between two dimensions of different data sources.
	/// </summary>
	public class DimensionLink : IDictionaryElement
	{
		private IDimension	dimension1;
		private IDimension	dimension2;

		private DimensionLinkItemCollection items;
		
		private string key;

		/// <summary>
		/// Builds 'source.uniqueName' for each end and puts the lexically smaller one first, so
		/// swapping the dimensions gives the same key: ends Sales.Date and Budget.Date both give
		/// 'Budget.Date.Sales.Date'.
		/// </summary>
		public static string GetKey(IDimension dimension1, IDimension dimension2)
		{
			if(dimension1 == null) { throw new ArgumentNullException("dimension1"); }
			if(dimension2 == null) { throw new ArgumentNullException("dimension2"); }
			
			string dparent_1 = dimension1.ParentDataSource.Name;
			string dparent_2 = dimension2.ParentDataSource.Name;

			string dname_1 = dimension1.UniqueName;
			string dname_2 = dimension2.UniqueName;

			string total_1 = dparent_1 + "." + dname_1;
			string total_2 = dparent_2 + "." + dname_2;

			if (total_1.CompareTo(total_2) == -1)
				return total_1 + "." + total_2;
			else
				return total_2 + "." + total_1;
			
		}

		#region Constructors
		public DimensionLink(IDimension dimension1, IDimension dimension2, MemberReferenceType refType1, MemberReferenceType refType2)
		{
			if(dimension1 == null) { throw new ArgumentNullException("dimension1"); }
			if(dimension2 == null) { throw new ArgumentNullException("dimension2"); }

			// If one dimension is time and the other is not, we can't create a dimensionlink.
			if(dimension1.DimensionType != dimension2.DimensionType) 
			{ 
				// Only the time/non-time mix is refused; two non-time dimensions of different
				// types are accepted.
				if(dimension1.DimensionType == DimensionTypes.Time | dimension2.DimensionType == DimensionTypes.Time) 
				{ 
				    throw new ArgumentException("Cannot create a link between a time and non-time dimension."); 
				}
			}

			this.dimension1 = dimension1;
			this.dimension2 = dimension2;
			
			this.items = new DimensionLinkItemCollection();
			
			this.key = GetKey(dimension1, dimension2);
			
			// The handler is subscribed after the collection exists, so every later add or set
			// passes through items_OnModified.
			this.items.OnModified += new DictionaryEventHandler(items_OnModified);
		}

		public DimensionLink(IDimension dimension1, IDimension dimension2) : this (dimension1,dimension2,MemberReferenceType.Caption, MemberReferenceType.Caption)
		{}
		#endregion

		#region Delegate Handlers
		private void items_OnModified(DictionaryEventArgs e)
		{
			if(e.Modification == ModificationType.ItemAdded | e.Modification == ModificationType.ItemSet)
			{
				DimensionLinkItem item = e.DictionaryElement as DimensionLinkItem;
				// Order matters here: Level1 must come from dimension1 and Level2 from dimension2,
				// so a swapped item is refused even when both levels belong to this link.
				if(((ILevelExpression)item.Level1).ParentDimension != dimension1 | ((ILevelExpression)item.Level2).ParentDimension != dimension2) 
				{ 
					throw new System.InvalidOperationException("Level does not belong to the correct dimension."); 
				}
			}
		}
		#endregion

		#region Get/Has/IsSet Methods
		public IDimension GetDimension(DataSource dsource)
		{
			IDimension dim = null;
			// If both ends come from the same data source, dimension1 is returned; the result is
			// null when neither does.
			if(dimension1 != null && dimension1.ParentDataSource == dsource)
			{
				dim = dimension1;
			}
			else if(dimension2 != null && dimension2.ParentDataSource == dsource)
			{
				dim = dimension2;
			}
			return dim;
		}

		/// <summary>
		/// Retrieves whether the dimensionlink is set for a dimension from a given data source.
		/// </summary>
		/// <param name="dsource"></param>
		/// <param name="dim"></param>
		/// <returns></returns>
		public bool IsSetFor(DataSource dsource, IDimension dim)
		{
			if(dsource == null || dim == null) { return false; }
			
			// Returns true when dim is one end and the other end comes from dsource. For a
			// Sales.Date–Budget.Date link, IsSetFor(Budget, the Sales end) is true and
			// IsSetFor(Sales, the Sales end) is false.
			if(dimension1 == dim && dimension2 != null && dimension2.ParentDataSource == dsource) { return true; }
			if(dimension2 == dim && dimension1 != null && dimension1.ParentDataSource == dsource) { return true; }
			
			return false;
		}
		
		/// <summary>
		/// Retrieves whether this dimensionlink contains a given dimension
		/// </summary>
		/// <param name="dimension"></param>
		/// <returns></returns>
		public bool HasDimension(IDimension dimension)
		{
			// This is a reference comparison against either end.
			if(this.Dimension1 == dimension || this.Dimension2 == dimension)
				return true;
			return false;
		}

		#endregion

		/// <summary>
		/// Updates the items-list with the items in the passed dimensionLink . 
		/// </summary>
		/// <param name="dlink"></param>
		public void UpdateItems(DimensionLink dlink)
		{
			//Adding items that the internal dimension link does not have
			for (int i=0; i<dlink.Items.Count; i++)
			{
				// The same item objects are added, not copies, and each one passes the level
				// check. An item whose levels belong to other dimensions therefore throws partway
				// through the merge, leaving earlier items already added.
				if (!this.items.Contains(dlink.Items[i].Level1,dlink.Items[i].Level2))
				{
					this.Items.Add(dlink.Items[i]);
				}
			}
		}
			
		#region Properties
		public IDimension Dimension1
		{
			get { return dimension1; }
		}
		
		public IDimension Dimension2
		{
			get { return dimension2; }
		}
		
		public DimensionLinkItemCollection Items
		{
			get { return items; }
		}

		public object Key
		{
			get { return key; }
		}
		#endregion
	}
}
