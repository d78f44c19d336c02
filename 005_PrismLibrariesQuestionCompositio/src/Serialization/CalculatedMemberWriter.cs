/*
 * Writes a calculated member as a CalculatedMember element. The unique name is always written
 * first. In a context that tracks calculated members, a member already seen stops there, as a
 * reference; a new one is registered and gets its full attributes plus its level and either its
 * aggregated slicer or its formula. While a new member is written, custom-metadata sharing on the
 * context is switched on if it was off, and the private flag carries that fact from the attribute
 * step to the content step so the switch can be undone.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public class CalculatedMemberWriter : GenericWriter
	{
		#region Constants

		internal const string START_ELEMENT = "CalculatedMember";

		internal const string NODE_LEVEL = "Level";
		internal const string NODE_FORMULA = "Formula";
		internal const string NODE_SLICER = "AggregatedSlicer";

		internal const string ATTR_UNIQUENAME = "UniqueName";
		internal const string ATTR_NAME = "Name";
		internal const string ATTR_CAPTION = "Caption";
		internal const string ATTR_ISAGGREGATIN = "IsAggregation";
		internal const string ATTR_AGGREGATION = "Aggregation";
		internal const string ATTR_LASTMODIFIED = "LastModified";
		internal const string ATTR_VALUEIFNULL = "ValueIfNull";

		#endregion

		#region Private Fields
		/// <summary>
		/// Set only when WriteStartElementAttributes turned sharing on, telling WriteContent to
		/// turn it back off.
		/// </summary>
		private bool resetContextSharing;
		#endregion

		#region GenericWriter overrides

		protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
		{
			this.xtw.WriteStartElement(START_ELEMENT);
		}

		protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
		{
			var calculatedMember = (CalculatedMember)o;

			this.xtw.WriteAttributeString(ATTR_UNIQUENAME, calculatedMember.UniqueName);

            // Returning false here leaves the element with just the UniqueName attribute, which
            // refers to a member already written in this context.
            if(context != null && context.HandleCalculatedMembers && context.ContainsCalculatedMember(calculatedMember))
                return false;

            if (context != null && context.HandleCalculatedMembers)
            {
                //When deserializing temp calculations, set IsSharingCustomMetadata = true
                if(!context.IsSharingCustomMetadata)
                {
                    resetContextSharing = true;
                    context.IsSharingCustomMetadata = true;
                }

                // Registered before the level and formula are written, so any nested write of the
                // same member during WriteContent takes the reference path above.
                context.AddCalculatedMember(calculatedMember);
            }

			this.xtw.WriteAttributeString(ATTR_NAME, calculatedMember.Name);
			this.xtw.WriteAttributeString(ATTR_CAPTION, calculatedMember.Caption);
			this.xtw.WriteAttributeString(ATTR_ISAGGREGATIN, calculatedMember.IsAggregation.ToString());
			// The aggregation type is stored as its integer value, not its name.
			this.xtw.WriteAttributeString(ATTR_AGGREGATION, ((int)calculatedMember.AggregationType).ToString());
			this.xtw.WriteAttributeString(ATTR_LASTMODIFIED, calculatedMember.LastModified.ToString());
			// Omitted when null; otherwise formatted with the invariant culture, so 0.5 is written
			// as "0.5" rather than "0,5".
			if (calculatedMember.ValueIfNull != null)
				this.xtw.WriteAttributeString(ATTR_VALUEIFNULL, System.Convert.ToString(calculatedMember.ValueIfNull, System.Globalization.CultureInfo.InvariantCulture));

			return true;
		}

		protected override void WriteContent(object o, SerializationContext context, SerializationType type)
		{
			var calculatedMember = (CalculatedMember)o;

			this.WriteNode(NODE_LEVEL, calculatedMember.ParentLevel, context, type);

			// Exactly one of the two child nodes is written, chosen by IsAggregation, which is
			// also written as an attribute.
			if (calculatedMember.IsAggregation)
				this.WriteNode(NODE_SLICER, calculatedMember.AggregatedSlicer, context, type);
			else
				this.WriteNode(NODE_FORMULA, calculatedMember.Formula, context, type);

            // The flag is a field, so it is cleared once used and does not carry over to later
            // objects written by the same writer instance.
            if (resetContextSharing)
            {
                resetContextSharing = false;
                // Only undoes the change this writer made, so a context that was already sharing
                // stays sharing.
                context.IsSharingCustomMetadata = false;
            }
		}
		#endregion
	}
}
