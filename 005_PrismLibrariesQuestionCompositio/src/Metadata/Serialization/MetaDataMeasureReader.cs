using System;
using System.Collections.Specialized;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
	/// <summary>
	/// Summary description for MetaDataMeasureReader.
	/// </summary>
	public class MetaDataMeasureReader : GenericReader
	{
		/// <summary>
		/// The parent level passed to every measure; unlike the other readers, null is not
		/// rejected.
		/// </summary>
		private MetaDataLevel levelMetadata;

		/// <summary>
		/// When overridden in a derived class, focuses the current reference 
		/// to a node, and returns an object representing the node content.
		/// </summary>
		/// <param name="context">
		/// An object representing the context in which serialization is 
		/// being done.</param>
		/// <param name="startElementAttributes">
		/// A named value collection containing the attribute values for the current 
		/// node.
		/// </param>
		/// <returns>An object of a type that represents the node content.</returns>
		protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
		{
			string baseColumn = startElementAttributes[MetaDataMeasureWriter.ATTR_BASECOLUMN];
			string caption = startElementAttributes[MetaDataMeasureWriter.ATTR_CAPTION];
			string dbName = startElementAttributes[MetaDataMeasureWriter.ATTR_UNIQUENAME];
			// Aggregation is a required int; a missing or invalid value throws.
			AggregationTypes aggregation = (AggregationTypes) int.Parse(startElementAttributes[MetaDataMeasureWriter.ATTR_AGGREGATION]);
			MetaDataMeasure measure = new MetaDataMeasure(levelMetadata, baseColumn, caption, aggregation);
			string isNumeric = startElementAttributes[MetaDataMeasureWriter.ATTR_ISNUMERIC];

			// Empty as well as absent values keep the constructor default.
			if(!string.IsNullOrEmpty(isNumeric))
				measure.IsNumeric = bool.Parse(isNumeric);
			
			string isVisible = startElementAttributes[MetaDataMeasureWriter.ATTR_ISVISIBLE];

			if(!string.IsNullOrEmpty(isVisible))
				measure.IsVisible = bool.Parse(isVisible);

			// Only UniqueName is overridden, not Key, unlike dimensions and levels.
			if(!String.IsNullOrEmpty(dbName))
			{
				measure.UniqueName = dbName;
			}

			return measure;
		}

		/// <summary>
		/// Used for deserializing paths into an instance of the <see cref="MetaDataMeasureReader"/> class.
		/// </summary>
		/// <param name="levelMetadata">The level object</param>
		public MetaDataMeasureReader(MetaDataLevel levelMetadata)
		{
			this.levelMetadata = levelMetadata;
		}
	}
}
