/*
 * Holds the level pairs that make up one dimension link, keyed by DimensionLinkItem.GetKey with
 * case sensitivity turned off. When built with an owner link, every Add checks that one level
 * belongs to each of the owner's two dimensions. A collection made with the public constructor has
 * no owner and accepts any pair. The query methods copy matches into new ownerless collections, so
 * their results skip that check.
 */
using System;
using System.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.UalClient
{
	public class DimensionLinkItemCollection : DictionaryBase
	{
		#region Private member variables.

		private DimensionLink owner;

		#endregion

		#region Constructors.

		public DimensionLinkItemCollection() : base()
		{
			list = new ArrayList();
			hashtable = new Hashtable();
			caseSensitive = false;
			// A null owner turns off level validation in ValidateLevels.
			owner = null;
		}

		internal DimensionLinkItemCollection(DimensionLink owner) : this()
		{
			this.owner = owner;
		}

		#endregion

		#region Add, Remove methods.

		private bool ValidateLevels(ILevel level1, ILevel level2)
		{
			// The check only applies when there is an owner. For example, with an owner linking
			// Time and Product, a Product level paired with a Time level passes in either order.
			// Two Time levels fail, because the second is not in Product.
			if (owner != null) // only for internal use
			{
				if (owner.Dimension1 == level1.ParentDimension)
				{
					if (owner.Dimension2 != level2.ParentDimension) return false;
				}
				else if (owner.Dimension1 == level2.ParentDimension)
				{
					if (owner.Dimension2 != level1.ParentDimension) return false;
				}
				else
				{
					// Neither level belongs to the owner's first dimension, so the pair cannot
					// span the link.
					return false;
				}
			}
			return true;
		}

		public void Add(DimensionLinkItem linkItem)
		{
			// The message reads the owner's dimensions. Validation can only fail when an owner
			// exists, so owner is set whenever this throws.
			if (!ValidateLevels(linkItem.Level1, linkItem.Level2))
				throw new ArgumentException("Wrong dimension (valid dimensions are '" + owner.Dimension1.UniqueName + "' and '" + owner.Dimension2.UniqueName + "'.");
			
			BAdd(linkItem);
		}

		public DimensionLinkItem Add(ILevel level1, ILevel level2)
		{
			if (!ValidateLevels(level1, level2))
				throw new ArgumentException("Wrong dimension (valid dimensions are '" + owner.Dimension1.UniqueName + "' and '" + owner.Dimension2.UniqueName + "'.");
			
			// This overload references members by Caption on both sides, through the two-level
			// DimensionLinkItem constructor.
			DimensionLinkItem linkItem = new DimensionLinkItem(level1, level2);
			BAdd(linkItem);
			return linkItem;
		}

		public DimensionLinkItem Add(ILevel level1, ILevel level2, MemberReferenceType refType1, MemberReferenceType refType2)
		{
			if (!ValidateLevels(level1, level2))
				throw new ArgumentException("Wrong dimension (valid dimensions are '" + owner.Dimension1.UniqueName + "' and '" + owner.Dimension2.UniqueName + "'.");
			
			DimensionLinkItem linkItem = new DimensionLinkItem(level1, level2, refType1, refType2);
			BAdd(linkItem);
			return linkItem;
		}

		public void RemoveAt(int index)
		{
			BRemoveAt(index);
		}

		public void Clear()
		{
			BClear();
		}

		#endregion

		#region GetForLevel, HasForLevel methods.

		public DimensionLinkItem GetForLevel(ILevel level)
		{
			// Returns the first item in insertion order that uses the level on either side, and
			// null for a null level or no match.
			if (level == null) return null;
			for (int thruItem = 0; thruItem < Count; thruItem++)
			{
				if (this[thruItem].Level1 == level || this[thruItem].Level2 == level)
					return this[thruItem];
			}
			return null;
		}

		public DimensionLinkItemCollection GetExceptForLevel(ILevel level)
		{
			// A null level returns this same collection, not a copy, so changes to the result also
			// change this one.
			if (level == null) return this;
			DimensionLinkItemCollection memberCollection = new DimensionLinkItemCollection();
			for (int thruItem = 0; thruItem < Count; thruItem++)
			{
				if(this[thruItem].Level1 != level && this[thruItem].Level2 != level)
					memberCollection.Add(this[thruItem]);
			}
			return memberCollection;
		}

		public DimensionLinkItemCollection GetForDimension(IDimension dimension)
		{
			if (dimension == null) return new DimensionLinkItemCollection();

			DimensionLinkItemCollection linkItems = new DimensionLinkItemCollection();
			for (int thruItem = 0; thruItem < Count; thruItem++)
			{
				if (this[thruItem].Level1.ParentDimension == dimension || this[thruItem].Level2.ParentDimension == dimension)
					linkItems.Add(this[thruItem]);
			}
			return linkItems;
		}

		public DimensionLinkItemCollection GetForDimensions(IDimension dimension1, IDimension dimension2)
		{
			if (dimension1 == null || dimension2 == null) return new DimensionLinkItemCollection();
			DimensionLinkItemCollection linkItems = new DimensionLinkItemCollection();
			for (int thruLink = 0; thruLink < Count; thruLink++)
			{
				ILevel level1 = this[thruLink].Level1;
				ILevel level2 = this[thruLink].Level2;
				// Accepts the pair in either order: level1 in dimension1 with level2 in
				// dimension2, or the reverse. An item with only one side matching is left out.
				if (level1.ParentDimension == dimension1)
				{
					if (level2.ParentDimension == dimension2)
						linkItems.Add(this[thruLink]);
				}
				else if (level1.ParentDimension == dimension2)
				{
					if (level2.ParentDimension == dimension1)
						linkItems.Add(this[thruLink]);
				}
			}
			return linkItems;
		}

		public DimensionLinkItemCollection GetForDataSource(DataSource dataSource)
		{
			if (dataSource == null) return new DimensionLinkItemCollection();
			DimensionLinkItemCollection linkItems = new DimensionLinkItemCollection();
			for (int thruLink = 0; thruLink < Count; thruLink++)
			{
				ILevel level1 = this[thruLink].Level1;
				ILevel level2 = this[thruLink].Level2;
				// An item qualifies when either side's data source is the given one.
				if (level1.ParentDimension.ParentDataSource == dataSource || level2.ParentDimension.ParentDataSource == dataSource)
					linkItems.Add(this[thruLink]);
			}
			return linkItems;
		}

		public bool Contains(ILevel level1, ILevel level2)
		{
			if (level1 == null || level2 == null) return false;
			// GetKey sorts both sides, so Contains(a, b) and Contains(b, a) give the same answer.
			string key = DimensionLinkItem.GetKey(level1, level2);
			return BContainsKey(key);
		}

		public bool Contains(ILevel level)
		{
			return (GetForLevel(level) != null);
		}
		#endregion

		#region Public read-only properties.

		public DimensionLink Owner
		{
			get { return owner; }
		}

		public DimensionLinkItem this[int index]
		{
			get { return BGetElementAt(index) as DimensionLinkItem; }
		}

		public DimensionLinkItem this[ILevel level1, ILevel level2]
		{
			get
			{
				string key = DimensionLinkItem.GetKey(level1, level2);
				return BGetElementByKey(key) as DimensionLinkItem;
			}
			set
			{
				// The setter stores under the key built from the levels passed and does not go
				// through ValidateLevels.
				string key = DimensionLinkItem.GetKey(level1, level2);
				BSetElementByKey(key, value);
			}
		}
		#endregion
	}
}
