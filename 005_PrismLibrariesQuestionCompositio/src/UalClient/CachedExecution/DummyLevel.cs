/*
 * Provides a level for an existing dimension by filling the LevelBase fields from a unique name, a
 * base column, the parent dimension and an ordinal. The data source is copied from the parent when
 * the level is built. The IQuery DataSource property, by contrast, reads the parent again on each
 * call. The expression form of the level is the UniqueID that LevelBase provides.
 */
namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Databases;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Runtime.Common.Collections;
    using System;
    using System.Xml;

    public class DummyLevel : LevelBase, ILevel, ILevelExpression, IMetadataElement, IAssignable, IValidatable, ISerializable, IUalExpression, IDictionaryElement, IQuery
    {
        private string baseColumn;
        /// <summary>
        /// parentDimension is dereferenced for its data source, so it must not be null. The other
        /// arguments are stored unchecked, and the ordinal is a long.
        /// </summary>
        public DummyLevel(string uniqueName, string baseColumn, IDimension parentDimension, long ordinal)
        {
            this.uniqueName = uniqueName;
            this.baseColumn = baseColumn;
            this.parentDimension = parentDimension;
            this.ordinal = ordinal;
            this.dataSource = parentDimension.ParentDataSource;
        }

        /// <summary>
        /// Overrides the LevelBase column with the one stored here, so callers see the value passed
        /// to the constructor.
        /// </summary>
        public override string BaseColumn
        {
            get
            {
                return this.baseColumn;
            }
        }

        /// <summary>
        /// Metadata and PagingInfo are plain auto-properties that start at their default and hold
        /// whatever a caller assigns.
        /// </summary>
        public Prism.Libraries.QuestionComposition.Metadata.MetaDataLevel Metadata { get; set; }
        public IMember GetNullMember()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IAssignable DeepClone()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IAssignable DeepClone(bool keepID)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string Serialize(SerializationContext context, SerializationType type)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string ToFlatExpression()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns UniqueID from LevelBase unchanged, so this level's expression is its identifier.
        /// </summary>
        public string ToExpression()
        {
            return this.UniqueID;
        }

        #region IQuery Members

        /// <summary>
        /// Reads through the parent on every call, so it follows the parent's current data source.
        /// The inherited dataSource field keeps the value captured in the constructor.
        /// </summary>
        public DataSource DataSource
        {
            get { return this.parentDimension.ParentDataSource; }
        }

        /// <summary>
        /// Scope is not supported for this level and throws NotSupportedException on any read.
        /// </summary>
        public Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection Scope
        {
            get { throw new NotSupportedException(); }
        }

        public Query GetQueryObject()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public object GetValue(IDataRowReader dataReader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public object GetValue(UalDataReader dataReader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string GetNativeQueryString()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string GetNativeQueryString(bool withTimeLevelCols)
        {
            throw new NotImplementedException();
        }

        public QueryManifest GetManifest()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public PagingInfo PagingInfo { get; set; }

        #endregion
    }
}
