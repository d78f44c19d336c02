/*
 * A CollectionReader that also carries a DataSource. It passes either an item type or an item
 * reader on to the base class and keeps the source for callers through the DataSource property.
 */
using System;

using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices.Serialization
{
    public class DataCollectionReader : CollectionReader
    {
        #region Constructors
        public DataCollectionReader(DataSource dataSource, Type itemType)
            : base(itemType)
        {
            this.dataSource = dataSource;
        }

        /// <summary>
        /// This overload supplies a ready-made item reader instead of a type. The data source is
        /// stored the same way in both constructors.
        /// </summary>
        public DataCollectionReader(DataSource dataSource, ICollectionItemReader itemReader)
            : base(itemReader)
        {
            this.dataSource = dataSource;
        }

        #endregion // Constructors

        #region Accessors
        public DataSource DataSource
        {
            get { return this.dataSource; }
        }

        #endregion // Accessors

        #region Member Variables
        protected DataSource dataSource;
        #endregion
    }
}
