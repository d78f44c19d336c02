using System.Collections.Specialized;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	/// <summary>
	/// Read a TableProperty XML file.
	/// </summary>
	public class TablePropertyReader : GenericReader
	{
		public TablePropertyReader()
		{
		}

		/// <summary>
		/// Defined in <see cref="GenericReader"/>.
		/// </summary>
		protected override object ReadContent(NameValueCollection startElementAttributes)
		{
			// The attribute names must match A_PROPNAME and A_PROPVALUE in TablePropertyWriter; a
			// missing attribute gives null.
			string nm = startElementAttributes["PropN"];
			string v = startElementAttributes["PropV"];
			return new TableProperty(nm, v);
		}
	}
}
