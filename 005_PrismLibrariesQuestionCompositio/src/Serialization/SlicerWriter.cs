/*
 * Writes a slicer as a Slicer element, either in full or as a bare UniqueId. The bare form is used
 * when the type is shallow, slicer handling is off, or the context already holds the slicer. The
 * attribute step chooses the form and may turn on metadata sharing in the context. It passes that
 * choice to the content step through the resetContextSharing field, so the two overrides run as a
 * pair on the same writer.
 */
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.UalClient;


using Prism.Runtime.Common.Serialization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	/// <summary>
	///   Serializer engine for <see cref="Slicer">slicers</see>.
	/// </summary>
	public class SlicerWriter : ParameterizedWriter
	{
		internal const string START_ELEMENT								= "Slicer";

		internal const string ATTR_NAME									= "Name";
		internal const string ATTR_UNIQUEID								= "UniqueId";
		internal const string ATTR_CAPTION								= "Caption";
		internal const string ATTR_DESCRIPTION							= "Description";
		internal const string ATTR_DATASOURCENAME						= "DataSourceName";
		internal const string ATTR_USEDIMESIONALCONTEXT					= "UseDimensionalContext";

		internal const string NODE_DIMENSIONALITY						= "Dimensionality";
		internal const string NODE_CALCULATIONSABOVE					= "CalculationsAbove";
		internal const string NODE_CALCULATIONSBELOW					= "CalculationsBelow";
		internal const string NODE_MEMBERSTOEXCLUDE						= "MembersToExclude";

		/// <summary>
		/// Set when the attribute step turned metadata sharing on; WriteContent reads and clears
		/// it.
		/// </summary>
		private bool resetContextSharing;


		/// <summary>
		///   Constructor.
		/// </summary>
		public SlicerWriter()
		{
		}

		protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
		{
			xtw.WriteStartElement(START_ELEMENT);
		}

		protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
		{
			ISlicer slicer = (ISlicer)o;

			// A shallow write stores only the UniqueId and returns false, leaving out the other
			// attributes.
			if ((type & SerializationType.Shallow) != 0)
			{
				xtw.WriteAttributeString(ATTR_UNIQUEID, slicer.UniqueID);
				return false;
			}

			xtw.WriteAttributeString(ATTR_UNIQUEID, slicer.UniqueID);

			// To prevent unnecessary recursions we need to check if the slicer is already a subset of the context in which case we
			// need not serialize it.
			if (context.HandleSlicers && !context.ContainsSlicer(slicer))
			{
				if (!context.IsSharingCustomMetadata)
				{
					resetContextSharing = true;
					context.IsSharingCustomMetadata = true;
				}
				if (slicer.DataSource != null)
				{
					context.AddSlicer(slicer);
				}
				// The name comes from SlicerNames. SlicerReader passes it back to
				// SlicerNames.GetInstance with the dimension and UniqueId to rebuild the slicer.
				xtw.WriteAttributeString(ATTR_NAME, SlicerNames.GetFromInstance(slicer));
				xtw.WriteAttributeString(ATTR_CAPTION, slicer.Caption);
				xtw.WriteAttributeString(ATTR_DESCRIPTION, slicer.Description);
				// Written as True or False, which SlicerReader turns back into a bool with
				// Convert.ToBoolean.
				xtw.WriteAttributeString(ATTR_USEDIMESIONALCONTEXT, slicer.UseDimensionalScope.ToString());
				return true;
			}
			// Reached when slicer handling is off or the context already holds the slicer, and the
			// element then carries only the UniqueId. For a slicer the context holds, SlicerReader
			// finds no Dimensionality child and takes the slicer from its context.
			return false;
		}

		protected override void WriteContent(object o, SerializationContext context, SerializationType type)
		{
			ISlicer slicer = (ISlicer) o;
			bool resetSharing = resetContextSharing;
			resetContextSharing = false;

			// SlicerReader reads the children in this same order: Dimensionality, calculations
			// above, calculations below, members to exclude, then the parameters from the base
			// writer. Changing the order on one side needs the same change on the other.
			WriteNode(NODE_DIMENSIONALITY, (ISerializable) slicer.Dimensionality, context, type);
			WriteCollection(NODE_CALCULATIONSABOVE, slicer.CalculationsAbove, context, type);
			WriteCollection(NODE_CALCULATIONSBELOW, slicer.CalculationsBelow, context, type);
			WriteCollection(NODE_MEMBERSTOEXCLUDE, slicer.MembersToExclude, context, type);

			base.WriteContent(slicer, context, type);

			// The flag is taken and cleared before nested content is written, so only the write
			// that turned sharing on turns it off.
			if (resetSharing)
			{
				context.IsSharingCustomMetadata = false;
			}
		}
	}
}
