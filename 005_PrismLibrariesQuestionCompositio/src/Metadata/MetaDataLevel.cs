/*
 * Models one level of a MetaDataDimension and the measures attached to it. A level is created with
 * its owning dimension and an empty measure dictionary. The key-taking constructor can then
 * override Key and UniqueName, and the copying constructor builds on it to clone a level and its
 * measures under a new owner. CreateMeasure derives a measure column from the aggregation and the
 * owning definition's OnServer flag, makes that name unique within the level, and stores the new
 * measure. Serialization is handed to MetaDataLevelWriter.
 */
using System;
using System.Xml;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Metadata.Serialization;

using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Metadata
{
    /// <summary>
    /// Stores level information.
    /// </summary>
    //*************************************************************
    public class MetaDataLevel : MetaDataBase, ISerializable
    //*************************************************************
    {
        /// <summary>
        /// The owner of this level.
        /// </summary>
        private MetaDataDimension owner;
        /// <summary>
        /// Indicates the type of level.
        /// </summary>
        private LevelTypes levelType;
        /// <summary>
        /// Measures associated with this level.
        /// </summary>
        private MetaDataMeasureDictionary measures;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Level owner.</param>
        /// <param name="baseColumn">Database column.</param>
        /// <param name="caption">Description of the level.</param>
        /// <param name="levelType">Level type.</param>
        //*****************************************
        internal MetaDataLevel(MetaDataDimension owner, string baseColumn, string caption, LevelTypes levelType)
            //*************************************
            : base(baseColumn, caption)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            this.owner = owner;
            this.levelType = levelType;

            // Every level starts with an empty measure dictionary, and the copying constructor
            // fills it afterwards.
            measures = new MetaDataMeasureDictionary();
        } //MetaDataLevel

        //*****************************************
        internal MetaDataLevel(MetaDataDimension owner, string key, string baseColumn, string caption, LevelTypes levelType)
            //*************************************
            : this(owner, baseColumn, caption, levelType)
        {
            // With a null or empty key, the identity set by the base constructor stays. Otherwise
            // Key and UniqueName both take the key, so a cloned level keeps its source's
            // UniqueName.
            if (!string.IsNullOrEmpty(key))
                Key = UniqueName = key;
        } //MetaDataLevel

        /// <summary>
        /// Clone an instance of MetaDataLevel with the owner and measures.
        /// </summary>
        /// <param name="owner">Level owner.</param>
        /// <param name="level">Original level.</param>
        //******************************************************
        internal MetaDataLevel(MetaDataDimension owner, MetaDataLevel level)
            //******************************************************
            : this(owner, level.UniqueName, level.baseColumn, level.caption, level.levelType)
        {
            for (int i = 0; i < level.Measures.Count; i++)
            {
                // The copied measure is owned by this level, not by the source level.
                MetaDataMeasure nm = new MetaDataMeasure(this, level.Measures[i]);
                // The measure copy constructor carries over column, caption, aggregation and
                // IsNumeric, but it starts every copy as visible, so hidden measures would
                // reappear without this line.
                nm.IsVisible = level.Measures[i].IsVisible;
                measures.Add(nm);
            }
        } //MetaDataLevel


        //*************************************
        public MetaDataMeasure CreateMeasure(string baseColumn, string caption, AggregationTypes aggregation)
        //*************************************
        {
            // Off the server, the aggregation name is prefixed: an aggregation named Agg on column
            // Sales gives "Agg_Sales", while on the server the column stays "Sales". OnServer is
            // recomputed from the definition's Provider whenever a provider is set.
            baseColumn = MetaDataMeasure.CreateBaseColumn(baseColumn, aggregation, this.Dimension.Definition.OnServer);

            string symbolsToAdd = baseColumn;
            // Underscores are appended until the name is free: if "Agg_Sales" and "Agg_Sales_"
            // already exist, the new measure gets "Agg_Sales__". GetRealColumn later strips these
            // trailing underscores off again.
            while (Measures.Contains(symbolsToAdd))
                symbolsToAdd += "_";
            
            MetaDataMeasure measure = new MetaDataMeasure(this, symbolsToAdd, caption, aggregation);

            Measures.Add(measure);
            return measure;
        }

        #region Get/Set accessors implementations

        /// <summary>
        /// Reference to the owner dimension of this level.
        /// </summary>
        //***************************************************************
        public MetaDataDimension Dimension { get { return owner; } }
        //***************************************************************

        /// <summary>
        /// Level type.
        /// </summary>
        //*********************************************
        public LevelTypes LevelType { get { return levelType; } }
        //*********************************************

        /// <summary>
        /// Measures defined for this level.
        /// </summary>
        //*********************************************
        public MetaDataMeasureDictionary Measures { get { return measures; } }
        //*********************************************
        #endregion

        /// <exclude/>
        //*******************************************	
        public string Serialize(SerializationContext context, SerializationType type)
        //*******************************************
        {
            // A new writer is created on each call; this overload returns the serialized text,
            // while the other writes into the given XmlTextWriter.
            MetaDataLevelWriter writer = new MetaDataLevelWriter();
            return writer.Write(this, context, type);
        }//Serialize

        /// <exclude/>
        //*******************************************	
        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        //*******************************************
        {
            MetaDataLevelWriter writer = new MetaDataLevelWriter();
            writer.Write(this, xtw, context, type);
        }//Serialize
    }
}
