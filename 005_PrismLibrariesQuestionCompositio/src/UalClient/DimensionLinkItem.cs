/*
 * Pairs two levels with the way members are referenced on each side and optional attribute names,
 * and is stored in keyed collections under a key built from both levels. The key is computed once
 * in the constructor by GetKey, which sorts the two sides, so a pair gives the same key whichever
 * level comes first. The Get helpers take one of the two levels and return its own or the opposite
 * side's setting, comparing levels by reference.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.UalClient
{
	public class DimensionLinkItem : IDictionaryElement
	{
		#region Private member variables.

		private ILevel level1;
		private ILevel level2;

		private MemberReferenceType refType1;
		private MemberReferenceType refType2;

		private string key;

		private string attributeName1;
		private string attributeName2;

		#endregion

		public static string GetKey(ILevel level1, ILevel level2)
		{
			if (level1 == null) throw new ArgumentNullException("level1");
			if (level2 == null) throw new ArgumentNullException("level2");

			// Reaches the data source through each level's parent dimension, so both parents must
			// be present for the key to be built.
			string dataSource1 = level1.ParentDimension.ParentDataSource.Name;
			string dataSource2 = level2.ParentDimension.ParentDataSource.Name;
			string name1 = level1.UniqueName;
			string name2 = level2.UniqueName;

			string localKey1 = dataSource1 + "." + name1;
			string localKey2 = dataSource2 + "." + name2;

			// Orders the two parts with CompareTo so argument order does not matter. For example,
			// "Sales.X" and "Budget.Y" give "Budget.Y.Sales.X" from either order. Equal parts take
			// the else branch and produce the same text either way.
			if (localKey1.CompareTo(localKey2) == -1)
				return localKey1 + "." + localKey2;
			else
				return localKey2 + "." + localKey1;
		}

		public DimensionLinkItem(ILevel level1, ILevel level2, MemberReferenceType refType1, MemberReferenceType refType2)
		{
			if (level1 == null) throw new ArgumentNullException("level1");
			if (level2 == null) throw new ArgumentNullException("level2");

			this.level1 = level1;
			this.level2 = level2;

			this.refType1 = refType1;
			this.refType2 = refType2;

			// The key is fixed here, and the levels have no setters, so the key always matches the
			// stored levels.
			key = GetKey(level1, level2);
		}

		/// <summary>
		/// Defaults both sides to referencing members by Caption.
		/// </summary>
		public DimensionLinkItem(ILevel level1, ILevel level2)
			: this(level1, level2, MemberReferenceType.Caption, MemberReferenceType.Caption)
		{
		}

		public MemberReferenceType GetReferenceType(ILevel level)
		{
			if (level == null) throw new ArgumentNullException("level");
			// Levels are matched by reference; a level that is on neither side throws instead of
			// returning a default.
			if (Level1 == level) return refType1;
			if (Level2 == level) return refType2;
			throw new ArgumentException("Unknown level.");
		}

		public MemberReferenceType GetOtherReferenceType(ILevel level)
		{
			if (level == null) throw new ArgumentNullException("level");
			if (Level1 == level) return refType2;
			if (Level2 == level) return refType1;
			throw new ArgumentException("Unknown level.");
		}

		public ILevel GetOtherLevel(ILevel level)
		{
			if (level == null) throw new ArgumentNullException("level");
			if (Level1 == level) return Level2;
			if (Level2 == level) return Level1;
			throw new ArgumentException("Unknown level");
		}

		public ILevel GetForDimension(IDimension dimension)
		{
			// Returns null rather than throwing when neither level is in the dimension. If both
			// are, level1 wins.
			if (this.level1.ParentDimension == dimension) return this.level1;
			if (this.level2.ParentDimension == dimension) return this.level2;

			return null;
		}

		public ILevel GetForOtherDimension(IDimension dimension)
		{
			// Returns the level on the opposite side of the one in this dimension, with the same
			// null result and level1-first precedence as GetForDimension.
			if (level1.ParentDimension == dimension) return this.level2;
			if (level2.ParentDimension == dimension) return this.level1;

			return null;
		}

		public string GetAttributeName(ILevel level)
		{
			if (level == null) throw new ArgumentNullException("level");
			// Attribute names stay null until set through AttributeName1 or AttributeName2.
			if (Level1 == level) return attributeName1;
			if (Level2 == level) return attributeName2;
			throw new ArgumentException("Unknown level.");
		}

		public string GetOtherAttributeName(ILevel level)
		{
			if (level == null) throw new ArgumentNullException("level");
			if (Level1 == level) return attributeName2;
			if (Level2 == level) return attributeName1;
			throw new ArgumentException("Unknown level.");
		}

		public bool HasLevel(ILevel level)
		{
			return (level == Level1 || level == Level2);
		}

		#region Public read-only properties.

		public ILevel Level1
		{
			get { return level1; }
		}

		public ILevel Level2
		{
			get { return level2; }
		}

		public MemberReferenceType ReferenceType1
		{
			get { return refType1; }
			set { refType1 = value; }
		}

		public MemberReferenceType ReferenceType2
		{
			get { return refType2; }
			set { refType2 = value; }
		}

		public string AttributeName1
		{
			get { return attributeName1; }
			set { attributeName1 = value; }
		}

		public string AttributeName2
		{
			get { return attributeName2; }
			set { attributeName2 = value; }
		}
		#endregion

		#region IDictionaryElement Members

		public object Key
		{
			get { return key; }
		}

		#endregion
	}
}
