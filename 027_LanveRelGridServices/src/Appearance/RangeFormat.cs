/*
 * Serves as the base for every range format. It holds the key, start and end range keys, style,
 * type, rank and modifications. The type-only constructor picks a default style by type and marks
 * the format as default. Constructors given ranges or an explicit style clear that flag. Key is
 * PartialKey plus the modifications text, cached in completeKey and rebuilt when Modifications
 * changes. CreateFormat maps a type to its subclass, Clone rebuilds the subclass, and CompareTo
 * orders formats by Rank.
 */
using System;
using LanveRel.GridServices.Appearance.Styles;
using Prism.Runtime.Base;

namespace LanveRel.GridServices.Appearance
{
	public abstract class RangeFormat : IRangeFormat, IComparable
	{
		protected   int rank;
		protected   string key = string.Empty;
		/// <summary>
		/// Caches the full key. An empty value means it has not been built yet.
		/// </summary>
		protected   string completeKey = string.Empty;
		protected   string start;
		protected   string end;
		protected   RangeTypes type;
		protected   Style style;
		protected   bool isDefaultFormat = false;
		protected   RangeFormatModification modifications;
		protected RangeSelectionMode rangeSelectionMode;
		protected MatrixRangeCollection participatingRanges;
		protected bool isGeneratedBySmartFormat;

		protected RangeFormat()
		{
		}

		public RangeFormat(RangeTypes type, RangeSelectionMode rangeSelectionMode) 
			: this(type) 
		{
			this.rangeSelectionMode = rangeSelectionMode;
		}

		/// <summary>
		/// Types missing from this chain, such as Levels, Smart or CalculatedMeasures, leave style
		/// null. They still count as default.
		/// </summary>
		public RangeFormat(RangeTypes type)
		{
			this.type = type;
			this.rangeSelectionMode = RangeSelectionMode.Default;
			
			if (type.Equals(RangeTypes.Members)) 
			{
				this.style = StylesFactory.GetDefaultMemberRangeStyle();
			} 
			else if (type.Equals(RangeTypes.VerticalMembers)) 
			{
				this.style = StylesFactory.GetDefaultVerticalMemberRangeStyle();
			} 
			else if (type.Equals(RangeTypes.HorizontalMembers)) 
			{
				this.style = StylesFactory.GetDefaultHorizontalMemberRangeStyle();
			} 
			else if (type.Equals(RangeTypes.Values)) 
			{
				this.style = StylesFactory.GetDefaultValueRangeStyle();
			} 
			else if (type.Equals(RangeTypes.Fields)) 
			{
				this.style = StylesFactory.GetDefaultFieldRangeStyle();
			} 
			else if (type.Equals(RangeTypes.CalculatedMembers)) 
			{
				this.style = StylesFactory.GetCalculatedMemberRangeStyle();
			} 
			else if (type.Equals(RangeTypes.Dimension))
			{
				this.style = StylesFactory.GetDefaultMemberRangeStyle();
			}
			isDefaultFormat = true;
		}

		/// <summary>
		/// The ranges contribute only their keys. The default style chosen from the type is kept.
		/// </summary>
		public RangeFormat(IMatrixRange start, IMatrixRange end, RangeTypes type)
			: this(type) 
		{
			this.start = start.Key;
			this.end = end.Key;
			this.isDefaultFormat = false;
		}

		public RangeFormat(IMatrixRange start, RangeTypes type)
			: this(start, start, type) 
		{
		}

		/// <summary>
		/// Leaves rangeSelectionMode at its default value rather than RangeSelectionMode.Default.
		/// </summary>
		internal RangeFormat(string key, string start, string end, Style style, RangeTypes type)
		{
			this.key = key;
			this.start = start;
			this.end = end;
			this.style = style;
			isDefaultFormat = false;
			this.type = type;
		}

		/// <summary>
		/// Rebuilds the concrete subtype with a cloned style. The participating ranges are shared,
		/// not copied. A subtype not listed here leaves the clone null, and the assignments after
		/// the chain then throw.
		/// </summary>
		public virtual object Clone() 
		{
			IRangeFormat clonedFormat = null;
			if (this is MemberRangeFormat) 
			{
				clonedFormat = new MemberRangeFormat(key, start, end, style.Clone() as Style, this.Type);
				(clonedFormat as MemberRangeFormat).IsDefaultFormat = this.IsDefaultFormat;
			} 
			else if (this is DimensionRangeFormat) 
			{
				clonedFormat = new DimensionRangeFormat(key, start, end, style.Clone() as Style);
				(clonedFormat as DimensionRangeFormat).IsDefaultFormat = this.IsDefaultFormat;
			} 
			else if (this is ValueRangeFormat) 
			{
				clonedFormat = new ValueRangeFormat(key, start, end, style.Clone() as Style);
				(clonedFormat as ValueRangeFormat).IsDefaultFormat = this.IsDefaultFormat;
			} 
			else if (this is SpannedMemberRangeFormat) 
			{
				clonedFormat = new SpannedMemberRangeFormat(key, style.Clone() as Style, this.Type);
				(clonedFormat as SpannedMemberRangeFormat).IsDefaultFormat = this.IsDefaultFormat;
			} 
			else if (this is FieldRangeFormat) 
			{
				clonedFormat = new FieldRangeFormat(key, start, end, style.Clone() as Style);
				(clonedFormat as FieldRangeFormat).IsDefaultFormat = this.IsDefaultFormat;
			} 
			else if (this is HeaderSmartRangeFormat) 
			{
				clonedFormat = new HeaderSmartRangeFormat((this as HeaderSmartRangeFormat).Appearance, style.Clone() as Style);
				(clonedFormat as HeaderSmartRangeFormat).IsDefaultFormat = this.IsDefaultFormat;
			} 
			else if (this is BodySmartRangeFormat) 
			{
				clonedFormat = new BodySmartRangeFormat((this as BodySmartRangeFormat).Appearance, style.Clone() as Style);
                (clonedFormat as BodySmartRangeFormat).IsDefaultFormat = this.IsDefaultFormat;
			} 
			else if (this is DimensionSmartRangeFormat) 
			{
                clonedFormat = new DimensionSmartRangeFormat((this as DimensionSmartRangeFormat).Appearance, style.Clone() as Style, (this as DimensionSmartRangeFormat).Criteria);
                (clonedFormat as DimensionSmartRangeFormat).IsDefaultFormat = this.IsDefaultFormat;
			}
            else if (this is ValueSmartRangeFormat)
            {
                clonedFormat = new ValueSmartRangeFormat((this as ValueSmartRangeFormat).Appearance, style.Clone() as Style);
                (clonedFormat as ValueSmartRangeFormat).IsDefaultFormat = this.IsDefaultFormat;
            }
			else if (this is StripeSmartRangeFormat)
			{
				clonedFormat = new StripeSmartRangeFormat((this as StripeSmartRangeFormat).Appearance, style.Clone() as Style);
				(clonedFormat as StripeSmartRangeFormat).IsDefaultFormat = this.IsDefaultFormat;
			}
			else if (this is LevelRangeFormat)
			{
				clonedFormat = new LevelRangeFormat(key, start, end, style.Clone() as Style);
				(clonedFormat as LevelRangeFormat).IsDefaultFormat = this.IsDefaultFormat;
			}
			// Rank, modifications and selection mode are copied after construction. Setting
			// Modifications rebuilds the clone's complete key.
			clonedFormat.Rank = this.Rank;
			clonedFormat.Modifications = this.Modifications;
			clonedFormat.AppliedRangeSelectionMode = this.AppliedRangeSelectionMode;
			if (this.participatingRanges!=null) 
			{
				clonedFormat.ParticipatingRanges = participatingRanges;
			}

			return clonedFormat;
		}

		public LanveRel.GridServices.MatrixRangeCollection ParticipatingRanges 
		{
			get 
			{
				if (participatingRanges==null) 
				{
					participatingRanges = new MatrixRangeCollection();
				}
				return participatingRanges;
			}
			set 
			{
				participatingRanges = value;
			}
		}

		public bool IsSpanned 
		{
			get 
			{
				return this is SpannedMemberRangeFormat;
			}
		}

		public bool IsGeneratedBySmartFormat {
			get {
				return isGeneratedBySmartFormat;
			}
			set {
				isGeneratedBySmartFormat = value;
			}
		}

		public int Rank {
			get {
				return rank;
			}
			set {
				rank = value;
			}
		}

		public string Start {
			get { return start; }
		}

		public string End {
			get { return end; }
		}

		public RangeTypes Type {
			get { return type; }
		}

		/// <summary>
		/// For example, a partial key "A" with modifications whose text is "M" yields "AM". The
		/// result is cached until Modifications changes.
		/// </summary>
		public virtual string Key 
		{
			get 
			{
				if (completeKey == string.Empty) 
				{
					completeKey = this.PartialKey + modifications.ToString();					
				}
				return completeKey;
			}
		}
        
		public virtual string PartialKey 
		{
			get { return key; }
		}

		public Style Style 
		{
			get { return style; }
			set { style = value; }
		}

		public bool IsDefaultFormat {
			get { return isDefaultFormat; }
			set { isDefaultFormat = value; }
		}

		public virtual RangeFormatModification Modifications 
		{
			get { return modifications; }
			set 
			{
				// Comparing first keeps the cached key when the same value is assigned again.
				if (modifications != value) 
				{
					modifications = value;
					completeKey = this.PartialKey + modifications.ToString();					
				}
			}
		}

		public RangeSelectionMode AppliedRangeSelectionMode {
			get { return rangeSelectionMode; }
			set { rangeSelectionMode = value; }
		}

		/// <summary>
		/// Types without a case, such as Smart, return null. All member-like types share
		/// MemberRangeFormat and keep the given type.
		/// </summary>
		public static IRangeFormat CreateFormat(string key, string start, string end, Style style, RangeTypes type) 
		{
			IRangeFormat format = null;
			switch (type) 
			{
				case RangeTypes.Dimension:
					return new DimensionRangeFormat(key, start, end, style);					
				case RangeTypes.Levels:
					return new LevelRangeFormat(key, start, end, style);					
				case RangeTypes.Members:
					return new MemberRangeFormat(key, start, end, style, type);							
				case RangeTypes.VerticalMembers:
					return new MemberRangeFormat(key, start, end, style, type);							
				case RangeTypes.CalculatedMembers:
					return new MemberRangeFormat(key, start, end, style, type);				
				case RangeTypes.CalculatedMeasures:
					return new MemberRangeFormat(key, start, end, style, type);		
				case RangeTypes.HorizontalMembers:
					return new MemberRangeFormat(key, start, end, style, type);							
				case RangeTypes.Values:
					return new ValueRangeFormat(key, start, end, style);					
				case RangeTypes.Fields:
					return new FieldRangeFormat(key, start, end, style);
			}
			return format;
		}

		#region IComparable Members

		/// <summary>
		/// Orders by Rank ascending. For example, rank 2 against rank 5 returns -1. A null or
		/// non-IRangeFormat argument throws on the cast result.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (this.Rank == (obj as IRangeFormat).Rank) 
			{
				return 0;
			} 
			else if (this.Rank < (obj as IRangeFormat).Rank) 
			{
				return -1;
			} 
			else if (this.Rank > (obj as IRangeFormat).Rank) 
			{
				return 1;
			}
			return 0;
		}

		#endregion
	}
}
