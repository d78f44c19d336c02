/*
 * Writes a set as a Set element. Its attributes carry the identity, caption, description, owner,
 * last-modified value and custom-group flag. Its children follow in a fixed order: parameter
 * ordering, slicer, members when present, then the parameter content written by the base writer.
 * The class holds no state of its own; each step reads the set passed in and writes through the
 * shared xtw writer.
 */
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.UalClient;


using Prism.Runtime.Common.Serialization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	/// <summary>
	///   Serializes sets.
	/// </summary>
	public class SetWriter : ParameterizedWriter
	{
		internal const string START_ELEMENT			= "Set";
		
		internal const string NODE_PARAMETERORDERING = "ParameterOrdering";
		internal const string NODE_SLICER			= "Slicer";
		internal const string NODE_MEMBERS			= "Members";

		internal const string ATTR_PARAMETERORDERING_VARIABLEID = "VariableId";

		internal const string ATTR_UNIQUEID			= "UniqueId";
		internal const string ATTR_CAPTION			= "Caption";
		internal const string ATTR_DESCRIPTION		= "Description";
		internal const string ATTR_OWNER			= "Owner";
		internal const string ATTR_LASTMODIFIED		= "LastModified";
		internal const string ATTR_CUSTOMGROUP		= "CustomGroup";


		/// <summary>
		///   Constructor.
		/// </summary>
		public SetWriter()
		{
		}

		protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
		{
			xtw.WriteStartElement(START_ELEMENT);
		}

		protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
		{
			Set set = (Set)o;

			xtw.WriteAttributeString(ATTR_UNIQUEID, set.UniqueID);
			xtw.WriteAttributeString(ATTR_CAPTION, set.Caption);
			xtw.WriteAttributeString(ATTR_DESCRIPTION, set.Description);
            // A null owner is written as an empty attribute rather than left out, so every Set
            // element carries an Owner attribute.
            if (set.Owner == null)
            {
                xtw.WriteAttributeString(ATTR_OWNER, string.Empty);
            }
            else {
			    xtw.WriteAttributeString(ATTR_OWNER, set.Owner);
            }
			xtw.WriteAttributeString(ATTR_LASTMODIFIED, set.LastModified.ToString());
			// The flag is stored as 1 or 0, not as True or False.
			xtw.WriteAttributeString(ATTR_CUSTOMGROUP, set.IsCustomGroup ? "1" : "0");

			return true;
        }

		protected override void WriteContent(object o, SerializationContext context, SerializationType type)
		{
			Set set = (Set)o;

			WriteStringCollection(NODE_PARAMETERORDERING, set.OrderOfParameters);			

			WriteNode(NODE_SLICER, (ISerializable) set.Slicer, context, type);

			// Members are written only when the set has them and the value of their first
			// parameter holds at least one item, so a non-null Members must have at least one
			// parameter. When that value list is empty, no Members element is written.
			if (set.Members != null && set.Members.Parameters[0].Value.Count > 0)
			{
				WriteNode(NODE_MEMBERS, (ISerializable) set.Members, context, type);
			}

			base.WriteContent(set, context, type);
		}
		
	}
}
