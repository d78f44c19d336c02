using System;
using System.Collections.Specialized;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
	/// <summary>
	/// Summary description for MetaDataDimensionReader.
	/// </summary>
	public class MetaDataDimensionReader : GenericReader
	{
		/// <summary>
		/// The owning definition is passed to every dimension this reader builds.
		/// </summary>
		private MetaDataDefinition definition;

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
			//While this is starting, maybe dimension has not been added to definitions dimensions
			string baseColumn = startElementAttributes[MetaDataDimensionWriter.ATTR_BASECOLUMN];
			// A missing Key is replaced below by a new Guid, so every loaded dimension ends up
			// with a non-null key.
			string dimensionKey = startElementAttributes[MetaDataDimensionWriter.ATTR_KEY];
			string caption = startElementAttributes[MetaDataDimensionWriter.ATTR_CAPTION];
			string dbName = startElementAttributes[MetaDataDimensionWriter.ATTR_UNIQUENAME];
			// DimensionType, FiscalFirstMonth and FiscalFirstDay are required ints; a missing or
			// non-numeric value throws.
			DimensionTypes type = (DimensionTypes) int.Parse(startElementAttributes[MetaDataDimensionWriter.ATTR_DIMENSIONTYPE]);
			int firstFiscalMonth = int.Parse(startElementAttributes[MetaDataDimensionWriter.ATTR_FISCALFIRSTMONTH]);
			int firstFiscalDay = int.Parse(startElementAttributes[MetaDataDimensionWriter.ATTR_FISCALFIRSTDAY]);
			MetaDataDimension dimension;
			string lkpTable = startElementAttributes[MetaDataDimensionWriter.ATTR_LOOKUPTABLE];

			// An empty or absent LookupTable selects the plain constructor; otherwise the join and
			// result columns are read too.
			if(lkpTable == string.Empty || lkpTable == null)
				dimension = new MetaDataDimension(definition, baseColumn, caption, type, firstFiscalMonth, firstFiscalDay);
			else
			{
				string lkpJoinColumn = startElementAttributes[MetaDataDimensionWriter.ATTR_LOOKUPJOINCOLUMN];
				string lkpResultColumn = startElementAttributes[MetaDataDimensionWriter.ATTR_LOOKUPRESULTCOLUMN];
				dimension = new MetaDataDimension(definition, baseColumn, caption, type, lkpTable, lkpJoinColumn, lkpResultColumn, firstFiscalMonth, firstFiscalDay);
			}


			string isNumeric = startElementAttributes[MetaDataDimensionWriter.ATTR_ISNUMERIC];
			string isVisible = startElementAttributes[MetaDataDimensionWriter.ATTR_ISVISIBLE];

			// IsNumeric and IsVisible keep the constructor defaults when absent.
			if(isNumeric!=null)
				dimension.IsNumeric = bool.Parse(isNumeric);

			if(isVisible!=null)
				dimension.IsVisible = bool.Parse(isVisible);

            if (dimensionKey == null)
            {
                //If No Key, create one for possible references
                dimensionKey = Guid.NewGuid().ToString();
            }

            // The key is set here so it is never null, even when no UniqueName follows.
            dimension.Key = dimensionKey; //Ensure internal consistency

            if (!String.IsNullOrEmpty(dbName))
			{
				// A non-empty UniqueName overrides the Key, so Key equals UniqueName and the saved
				// or generated key is discarded.
				dimension.Key = dimension.UniqueName = dbName;
			}

			if (!String.IsNullOrEmpty(startElementAttributes[MetaDataDimensionWriter.ATTR_ISREAL]))
			{
				dimension.IsRealDimension = bool.Parse(startElementAttributes[MetaDataDimensionWriter.ATTR_ISREAL]);
			}

			return dimension;
		}

		/// <summary>
		/// Used for deserializing paths into an instance of the <see cref="MetaDataDimensionReader"/> class.
		/// </summary>
		/// <param name="definition">The metadata definition</param>
		public MetaDataDimensionReader(MetaDataDefinition definition)
		{
			// A null definition is rejected so every dimension built here has an owner.
			if(definition == null)
				throw new ArgumentNullException("definition");

			this.definition = definition;
		}
	}
}
