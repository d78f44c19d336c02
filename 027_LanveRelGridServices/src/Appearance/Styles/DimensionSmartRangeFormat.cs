/*
 * Smart format that matches member ranges belonging to chosen dimensions. Prepare builds the set
 * of dimensions by unique name from the criteria, and Evaluate checks a range's parent dimension
 * against that set. The constructor calls Prepare once, and Evaluate does not call it again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Prism.Runtime.Base;
using LanveRel.GridServices.Appearance;
using Prism.Runtime.Common.Drawing.Theme;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.GridServices.Appearance.Styles
{
	public class DimensionSmartRangeFormat : SmartRangeFormat
	{
		private Dictionary<string, IDimension> dimensions;
		private DimensionCriterias criteria;

		public DimensionSmartRangeFormat(Appearance appearance, Style style, DimensionCriterias criteria) : base( appearance )
		{
			this.style = style;
			this.criteria = criteria;
			dimensions = new Dictionary<string, IDimension>();
			Prepare();
		}

		public DimensionCriterias Criteria {
			get {
				return criteria;
			}
		}

		public override void Prepare() 
		{
			// Only the Ending usage is handled. Otherwise the set stays as it was, empty after
			// construction.
			if ((criteria.Usage & DimensionCriteriasUsage.Ending) == DimensionCriteriasUsage.Ending) {
				PanelRange pr = report.Matrix.FindPanelRangeByDirection(criteria.DimensionLayout);
				if (pr!=null && pr.DimensionRanges.Count>0) 
				{
					IDimension dimension;
					int t = criteria.EndingThreshold;
					int r = pr.DimensionRanges.Count - 1;
					dimensions = new Dictionary<string, IDimension>( dimensions.Count );

					// Walks back from the last dimension range. With 4 ranges and threshold 2,
					// indexes 3 and 2 are read. With threshold 6, t becomes 3 and indexes 3, 2 and
					// 1 are read.
					if (criteria.EndingThreshold > pr.DimensionRanges.Count) t = r;
					for (; t>0; t--)
					{
						dimension = ((pr.DimensionRanges[r--]) as DimensionRange).Dimensionality;
						// Several ranges of the same dimension add that dimension only once.
						if (!dimensions.ContainsKey(dimension.UniqueName)) dimensions.Add(dimension.UniqueName, dimension);
					}
				}
			}	
		}

		public override bool Evaluate( IMatrixRange range, Point position )
		{
			// Only MemberRange instances can match; the position is ignored.
			return (range is MemberRange && dimensions.ContainsKey( ((IMemberExpression)(range as MemberRange).Member).ParentDimension.UniqueName ));
		}

		public override Rectangle GetOutlineRectangle(){
			return Rectangle.Empty;
		}
	}
}
