using Prism.Runtime.Base.ObjectModel;
using System.Xml.Serialization;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
	/// <summary>
	/// Represents a Plugin reference.
	/// </summary>
	public class PluginPartRef: XmlAble
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PluginPartRef"/> class.
		/// </summary>
		public PluginPartRef()
			: base()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PluginPartRef"/> class.
		/// </summary>
		/// <param name="partName">Name of the part.</param>
		public PluginPartRef(string partName)
			: this()
		{
			// Goes through the setter, so the change notification is raised from the constructor
			// too.
			PartName = partName;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PluginPartRef"/> class.
		/// </summary>
		/// <param name="root">The xml element.</param>
		public PluginPartRef(XElement root)
			: this()
		{
			// All state comes from the element; what is read depends on the XmlAble base LoadXml.
			LoadXml(root);
		}
		/// <summary>
		/// Backs PartName.
		/// </summary>
		private string _partName;
		/// <summary>
		/// Gets or sets the name of the part.
		/// </summary>
		/// <value>The name of the part.</value>
		[XmlAttribute]
		public string PartName
		{
			get
			{
				return _partName;
			}
			set
			{
				// The base helper compares and raises the change only when the value differs.
				UpdateOnChangeAndRaise(ref _partName, value, "PartName");
			}
		}
		/// <summary>
		/// Backs the PartArguments.
		/// </summary>
		private XElement _partArguments;
		/// <summary>
		/// Gets or sets the part arguments.
		/// </summary>
		/// <value>The part arguments.</value>
		[XmlElement]
		public XElement PartArguments
		{
			get
			{
				return _partArguments;
			}
			set
			{
				// Holds the XElement as it is given; later edits to that element show up here too.
				UpdateOnChangeAndRaise(ref _partArguments, value, "PartArguments");
			}
		}
	}
}
