using System;
using System.Collections.Specialized;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
	/// <summary>
	/// Summary description for MetaDataLevelReader.
	/// </summary>
	public class MetaDataLevelReader : GenericReader
	{
		/// <summary>
		/// The parent dimension is passed to every level this reader builds.
		/// </summary>
		private MetaDataDimension dimensionMetadata;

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
			string baseColumn = startElementAttributes[MetaDataLevelWriter.ATTR_BASECOLUMN];
			string caption = startElementAttributes[MetaDataLevelWriter.ATTR_CAPTION];
			string dbName = startElementAttributes[MetaDataLevelWriter.ATTR_UNIQUENAME];
			// LevelType is a required int; a missing or invalid value throws.
			LevelTypes type = (LevelTypes) int.Parse(startElementAttributes[MetaDataLevelWriter.ATTR_LEVELTYPE]);			
			MetaDataLevel level = new MetaDataLevel(dimensionMetadata, baseColumn, caption, type);

			// Only a non-empty UniqueName replaces the key; otherwise the key stays as the
			// constructor set it.
			if(!String.IsNullOrEmpty(dbName))
			{
				level.Key = level.UniqueName = dbName;
			}

			return level;
		}

		/// <summary>
		/// Used for deserializing paths into an instance of the <see cref="MetaDataLevelReader"/> class.
		/// </summary>
		/// <param name="dimensionMetadata">The dimension object</param>
		public MetaDataLevelReader(MetaDataDimension dimensionMetadata)
		{
			// A null dimension is rejected so every level has an owner.
			if(dimensionMetadata == null)
				throw new ArgumentNullException("dimensionMetadata");
			
			this.dimensionMetadata = dimensionMetadata;
		}
	}
}
