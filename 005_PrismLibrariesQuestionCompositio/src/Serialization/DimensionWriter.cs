/*
 * Writes a dimension as a Dimension element whose full description appears only the first time the
 * dimension is met within a serialization context. That first occurrence carries caption, base
 * column, flags and culture as attributes and is recorded in the context; later occurrences write
 * just UniqueName and return false, which the dimension reader treats as a reference because
 * Caption is missing. Content is written as Metadata, Levels, DefaultMember, DimensionFields and
 * DimensionTable, the order the reader expects. A subclass changes only the element name for
 * calendar time dimensions.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Metadata.Serialization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public class DimensionWriter : GenericWriter
	{
		#region Constants

		internal const string START_ELEMENT = "Dimension";
		internal const string ATTR_UNIQUENAME = "UniqueName";
		internal const string ATTR_NAME = "Name";
		internal const string ATTR_CAPTION = "Caption";
		internal const string ATTR_BASECOLUMN = "BaseColumn";
		internal const string ATTR_VISIBLE = "Visible";
		internal const string ATTR_ISREAL = "IsReal";
		internal const string ATTR_ISDEAD = "IsDead";
	    internal const string ATTR_HASSHAREDDIM = "HasSharedDim";
		internal const string ATTR_CULTURE = "Culture";
		internal const string NODE_LEVELS = "Levels";
		internal const string NODE_DEFAULTMEMBER = "DefaultMember";
		internal const string ATTR_USEOLAPDEFAULTMEMBER = "OlapDefaultMember";
		internal const string ATTR_OLAPSORTASNUMERIC = "OlapSortAsNumeric";
		internal const string NODE_METADATA = "Metadata";
		internal const string NODE_DIMENSION_FIELDS = "DimensionFields";
		internal const string NODE_DIMENSION_TABLE = "DimensionTable";

		#endregion

		#region GenericWriter overrides

		protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
		{
			this.xtw.WriteStartElement(START_ELEMENT);
		}

		protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
		{
			var dimension = (Dimension)o;

			this.xtw.WriteAttributeString(ATTR_UNIQUENAME, dimension.UniqueName);


            // Recording the dimension here also means that any nested write of it during
            // WriteContent produces only a reference.
            if (!context.ContainsDimension(dimension))
            {
                this.xtw.WriteAttributeString(ATTR_CAPTION, dimension.Caption);
                this.xtw.WriteAttributeString(ATTR_BASECOLUMN, dimension.BaseColumn);
                // Booleans are written with bool.ToString, e.g. "True", which bool.Parse in the
                // reader accepts.
                this.xtw.WriteAttributeString(ATTR_VISIBLE, dimension.Visible.ToString());
                this.xtw.WriteAttributeString(ATTR_ISREAL, dimension.IsRealDimension.ToString());
                this.xtw.WriteAttributeString(ATTR_ISDEAD, dimension.IsDeadDimension.ToString());
                this.xtw.WriteAttributeString(ATTR_USEOLAPDEFAULTMEMBER, dimension.UseOlapDefaultMember.ToString());
                this.xtw.WriteAttributeString(ATTR_OLAPSORTASNUMERIC, dimension.OLAPSortAsNumeric.ToString());
			    this.xtw.WriteAttributeString(ATTR_HASSHAREDDIM, dimension.HasSharedDimension.ToString());

                if (dimension.Culture != null)
                    this.xtw.WriteAttributeString(ATTR_CULTURE, dimension.Culture.LCID.ToString());

                context.AddDimension(dimension);
                
                return true;
            }

            return false;
		}

		protected override void WriteContent(object o, SerializationContext context, SerializationType type)
		{
			var dimension = (Dimension)o;
			this.WriteNode(NODE_METADATA, dimension.Metadata, context, type);
			this.WriteCollection(NODE_LEVELS, dimension.Levels, context, type);
			// DefaultMember is optional; the reader only reads it when the next element has that
			// name.
			if (dimension.DefaultMember != null)
				this.WriteNode(NODE_DEFAULTMEMBER, dimension.DefaultMember, context, type);
			this.WriteCollection(NODE_DIMENSION_FIELDS, dimension.DimensionFields, context, type);
			this.WriteNode(NODE_DIMENSION_TABLE, dimension.DimensionTable, context, type);            
		}
		#endregion
	}

	/// <summary>
	/// Inherits all attributes and content from DimensionWriter; only the start element name
	/// differs, which the formula reader maps to CalendarTimeDimensionReader.
	/// </summary>
	public class CalendarTimeDimensionWriter : DimensionWriter
	{
		
		#region Constants
		internal const string START_ELEMENT = "CalendarTimeDimension";

		#endregion

		#region GenericWriter overrides

		protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
		{
			this.xtw.WriteStartElement(START_ELEMENT);
		}

		#endregion
	}
}
