using System.Xml;

namespace LanveRel.Repository.Common.Serialization {
	/// <summary>
	/// Base implementation class for deserialization.
	/// </summary>
	public abstract class ReaderBase {
		#region Constructor

		/// <summary>
		/// <i>Constructor</i> <see cref="ReaderBase"/>.
		/// </summary>
		protected ReaderBase() { }
		#endregion

		#region Public methods
		/// <summary>
		/// Reads the content of the supplied <see cref="XmlTextReader"/>.
		/// </summary>
		public abstract object Read(XmlTextReader xtr, object owner);

		#endregion
	}
}
