	using System.Xml.Serialization;
	using Prism.Runtime.Base.ObjectModel;
	
	namespace Prism.Shell.Parameters
	{
	    /// <summary>
	    /// Represents the type of a parameter
	    /// </summary>
	    public sealed class ParameterType : XmlAble
	    {
	        /// <summary>
	        /// Gets or sets the type name
	        /// </summary>
	        [XmlAttribute]
	        public string Name { get; set; }
	    }
	}
