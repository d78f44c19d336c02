using System;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	/// <summary>
	/// Write the <see cref="ITableProperty"/> XML files.
	/// </summary>
	public class TablePropertyWriter : GenericWriter
	{
		public const string ROOT = "Property";
		public const string A_PROPNAME = "PropN";
		public const string A_PROPVALUE = "PropV";

		/// <summary>
		/// Defined in <see cref="GenericWriter"/>.
		/// </summary>
		protected override void WriteStartElement(object o)
		{
			xtw.WriteStartElement(ROOT);
		}

		/// <summary>
		/// Defined in <see cref="GenericWriter"/>.
		/// </summary>
		protected override bool WriteStartElementAttributes(object o)
		{
			ITableProperty p = (ITableProperty)o;
			// Only string values can round-trip, because TablePropertyReader always rebuilds the
			// value as a string.
			if(p.Value == null || p.Value is string == false)
				throw new NotSupportedException("Cannot serialize non-string table properties.");
			xtw.WriteAttributeString(A_PROPNAME, p.Name);
			xtw.WriteAttributeString(A_PROPVALUE, p.Value.ToString());
			// Returning false writes no content, so the property element stays empty and carries
			// only its attributes.
			return false;
		}
	}
}
