using System;
using System.Xml;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Metadata.Serialization;

namespace Prism.Libraries.QuestionComposition.Metadata
{
	/// <summary>
	/// Saves the information of a measure.
	/// </summary>
	public class MetaDataMeasure : MetaDataBase, ISerializable
	{
		#region Static methodsss


		/// <summary>
		/// Builds the base column of a measure from its aggregation.
		/// </summary>
		/// <param name="columnName">Column of the measure.</param>
		/// <param name="aggregation">Aggregation applied to the column.</param>
		/// <param name="onServer">Whether the definition is on the server.</param>
		/// <returns>The column itself on the server, otherwise the column prefixed with the aggregation.</returns>
		//*************************************************
		static internal string CreateBaseColumn(string columnName, AggregationTypes aggregation, bool onServer)
			//*************************************************
		{
            // Server measures keep the plain column name. Otherwise the aggregation name and an
            // underscore are prepended.
            if (onServer)
			    return columnName;
            else
                return aggregation.ToString() + "_" + columnName;
		}


		//***********************************************
		internal string GetRealColumn()
			//***********************************************
		{
			// When the text before the first underscore is an aggregation name, everything up to and
			// including that underscore is dropped. For example,
			// "Sum_Sales__" becomes "Sales__". With no underscore, IndexOf returns -1 and nothing
			// is removed.
			int underscore = BaseColumn.IndexOf("_");
			string realColumn = (underscore > 0 && Enum.IsDefined(typeof(AggregationTypes), BaseColumn.Substring(0, underscore)))
				? BaseColumn.Remove(0, underscore + 1) : BaseColumn;

			// Trailing underscores added for uniqueness are stripped, so "Sales__" becomes
			// "Sales". An empty remainder makes Substring throw.
			while (realColumn.Substring(realColumn.Length - 1, 1) == "_")
			{
				realColumn = realColumn.Remove(realColumn.Length - 1, 1);
			}

			return realColumn;
		}
		#endregion

		internal void SetOwner(MetaDataLevel owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Contains reference to the owner of the measure.
		/// </summary>
		MetaDataLevel owner;
		bool isNumeric;
		bool isVisible;
		AggregationTypes aggregation;

		#region Constructors
		//******************************************
		internal MetaDataMeasure(MetaDataLevel owner, string baseColumn, string caption,
			AggregationTypes aggregation)
			//******************************************
			: base(baseColumn, caption)
		{
			this.owner = owner;
			isNumeric = false;
			this.aggregation = aggregation;
			isVisible = true;
		}
		#endregion

		#region Constructors

		//*************************************************
		internal MetaDataMeasure(MetaDataLevel owner, MetaDataMeasure measure)
			: this(owner, measure.BaseColumn, measure.Caption, measure.Aggregation)
			//*************************************************
		{
			// IsVisible is not copied here. The level copy constructor sets it after construction.
			this.isNumeric = measure.isNumeric;
		} //MetaDataMeasure

		#endregion

		#region Get/Set accessors implementations

		/// <summary>
		/// Level that contains this measure.
		/// </summary>
		//******************************************
		public MetaDataLevel Level
			//******************************************
		{
			get { return owner; }
		} //Level


		/// <summary>
		/// This ONLY should be set to True when working on the operator classes.
		/// It indicate if the field has got discrete numeric values.
		/// </summary>
		//***************************************
		public bool IsNumeric
			//***************************************
		{
			get { return isNumeric; }
			set { isNumeric = value; }
		} //IsNumeric

		//***************************************
		public bool IsVisible
			//***************************************
		{
			get { return isVisible; }
			set { isVisible = value; }
		} //IsVisible

		//**********************************************************
		public AggregationTypes Aggregation
			//**********************************************************
		{
			get { return aggregation; }
			internal set
			{
				aggregation = value;
			}
		} //Aggregation
		#endregion

		/// <exclude/>
		//*******************************************	
		public string Serialize(SerializationContext context, SerializationType type)
		//*******************************************
		{
			MetaDataMeasureWriter writer = new MetaDataMeasureWriter();
			return writer.Write(this, context, type);
		}//Serialize

		/// <exclude/>
		//*******************************************	
		public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
		//*******************************************
		{
			MetaDataMeasureWriter writer = new MetaDataMeasureWriter();
			writer.Write(this, xtw, context, type);
		}//Serialize
	}
}
