using System.Xml.Serialization;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	/// An element that belongs to a data source and is known by a caption and a unique name.
	/// </summary>
	public interface IMetadataElement : IDictionaryElement
	{
		/// <summary>
		/// Consumers must handle a null ParentDataSource.
		/// </summary>
		DataSource ParentDataSource { get; }   //DataSource could have been null if generated via a deserialization ie: validator which does not attach a parent
		string Caption { get; set; }
		string UniqueName { get; }
	}
}
