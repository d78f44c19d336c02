/*
 * Describes a range format tied either to a range type or to one matrix member range, keeping its
 * key, selection mode, modifications, rank, type and style in RangeFormat fields. The public
 * constructors derive the key and range type, the protected and internal ones assign fields
 * directly, and Clone uses the six-argument one so a copy keeps every setting.
 */
using Prism.Runtime.Common.Drawing.Theme;
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;

namespace LanveRel.GridServices.Appearance
{
	public class SpannedMemberRangeFormat : RangeFormat
	{
		public const string KeyPrefix = "";
		public SpannedMemberRangeFormat(RangeTypes ranges) : base(ranges)
		{
			this.key = "SpannedMemberRangeFormat";
		}

		/// <summary>
		/// Vertical ranges map to RangeTypes.VerticalMembers and every other direction to
		/// HorizontalMembers; the same range is passed as both range arguments of the base
		/// constructor, and a range without a key falls back to KeyPrefix.
		/// </summary>
		public SpannedMemberRangeFormat(IMatrixRange memberRange, RangeSelectionMode selectionMode)
			: base(memberRange, memberRange, (memberRange.Direction == LayoutDirection.vertical) ? RangeTypes.VerticalMembers : RangeTypes.HorizontalMembers)
		{
			this.key = (memberRange.Key == null ? SpannedMemberRangeFormat.KeyPrefix : memberRange.Key);
			this.rangeSelectionMode = selectionMode;
		}

		protected SpannedMemberRangeFormat(string key, RangeSelectionMode selectionMode)
		{
			this.key = key;
			this.rangeSelectionMode = selectionMode;
		}

		internal SpannedMemberRangeFormat(string key, Style style, RangeTypes type)
		{
			this.key = key;
			this.type = type;
			this.style = style;
		}

		internal SpannedMemberRangeFormat(string key, RangeSelectionMode selectionMode, RangeFormatModification modifications, int rank, RangeTypes type, Style style)
		{
			this.key = key;
			this.rangeSelectionMode = selectionMode;
			this.modifications = modifications;
			this.rank = rank;
			this.type = type;
			this.style = style;
		}

		public override object Clone()
		{
			// Style must be non-null here because Clone is called on it; the copy receives its own
			// Style object, so editing one format's style leaves the other's alone.
			SpannedMemberRangeFormat smrf = new SpannedMemberRangeFormat(this.PartialKey, this.AppliedRangeSelectionMode, this.Modifications, this.Rank, this.type, this.Style.Clone() as Style);
			smrf.Modifications = this.Modifications;
			smrf.AppliedRangeSelectionMode = this.AppliedRangeSelectionMode;

			return smrf;
		}
	}
}
