using System;
using System.Xml;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Common.Collections;
using SlicerCollection = Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection;
using ISerializable = Prism.Libraries.QuestionComposition.Serialization.ISerializable;

namespace Prism.Libraries.QuestionComposition.Data
{
    /// <summary>
    /// Represents an empty member.
    /// </summary>
    public class EmptyMember : MemberBase, IMember, IMemberExpression, IMetadataElement, IAssignable, IValidatable, ISerializable, IUalExpression, IDictionaryElement, ITuple, IQuery
    {
        #region fields

        private const string NAME = "";
        private const string CAPTION = "";
        /// <summary>
        /// Not referenced in this class; the unique name is kept in cf.
        /// </summary>
        private const string UNIQUENAMEGUID = "D3BA2B51B8644ce8BA520A1487BE01BF";

        private MemberDateTime dtInfo;

        #endregion // fields

        #region constructors

        /// <summary>
        /// Initializes a new instance of the EmptyMember class that represents an empty member of the specified level.
        /// </summary>
        /// <param name="parentLevel">A level to which to add an empty member.</param>
        public EmptyMember(ILevel parentLevel)
        {
            if (parentLevel == null)
                throw new ArgumentNullException("parentLevel");

            this.parentLevel = parentLevel;
            this.parentDimension = parentLevel.ParentDimension;
            this.dataSource = this.ParentLevel.ParentDimension.ParentDataSource;
            // Each empty member built this way gets its own random unique name, so two empty
            // members of one level never share an identity.
            cf = Guid.NewGuid().ToString();

            this.name = string.Empty;
            this.caption = string.Empty;
            this.dtInfo = new MemberDateTime();
        }
        /// <summary>
        /// Used to rebuild an empty member with a unique name read back from storage; a null
        /// caption becomes an empty string.
        /// </summary>
        internal EmptyMember(ILevel parentLevel, string uniqueName, string caption)
        {
            if (parentLevel == null)
                throw new ArgumentNullException("parentLevel");
            if (uniqueName == null)
                throw new ArgumentNullException("uniqueName");

            // The stored unique name is kept as is so references to it resolve to this member
            // again.
            this.cf = uniqueName;
            this.caption = caption != null ? caption : string.Empty;
            this.parentLevel = parentLevel;
            this.parentDimension = parentLevel.ParentDimension;
            this.dataSource = this.parentDimension.ParentDataSource;

            this.name = string.Empty;
            this.dtInfo = new MemberDateTime();
        }        
        /// <summary>
        /// Initializes a new instance of the EmptyMember class that represents an empty member of the specified level, and of the specified caption.
        /// </summary>
        /// <param name="dataSource">The owner data source.</param>
        /// <param name="parentLevel">A level to which to add an empty member.</param>
        /// <param name="caption">The caption of the empty member.</param>
        public EmptyMember(DataSource dataSource, ILevel parentLevel, string caption)
        {
            if (dataSource == null)
                throw new ArgumentNullException("dataSource");
            if (parentLevel == null)
                throw new ArgumentNullException("parentLevel");
            if(caption == null)
                caption = string.Empty;

            this.parentLevel = parentLevel;
            this.parentDimension = parentLevel.ParentDimension;
            // The data source is taken from the level's dimension; the dataSource argument is only
            // checked for null.
            this.dataSource = parentLevel.ParentDimension.ParentDataSource;

            // Unlike the other constructors, the name equals the caption here.
            this.name = caption;
            cf = Guid.NewGuid().ToString();
            this.caption = caption;
            this.dtInfo = new MemberDateTime();
        }

        #endregion constructors

        /// <summary>
        /// If applicable, Returns additional <see cref="Data.MemberDateTime"/> information 
        /// regarding date and time related aspects for a given member. 
        /// Returns null otherwise.
        /// </summary>
        public override MemberDateTime DateTimeInfo { get { return dtInfo; } }

        /// <summary>
        /// Returns this instance; an empty member is not copied.
        /// </summary>
        /// <returns>This object.</returns>
        public IAssignable DeepClone()
        {
            // Cloning returns the same instance, so the clone shares its unique name and date-time
            // info with the source.
            return this;
        }

        /// <summary>
        /// Returns this instance; an empty member is not copied.
        /// </summary>
        /// <param name="keepID">Ignored.</param>
        /// <returns>This object.</returns>
        public IAssignable DeepClone(bool keepID)
        {
            return this;
        }

        /// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        /// <param name="context">Serialization context object.</param>
        /// <param name="type">Serialization type.</param>
        public string Serialize(SerializationContext context, SerializationType type)
        {
            MemberWriter memberWriter = new MemberWriter();
            return memberWriter.Write(this, context, type);
        }

        /// <summary>
        /// Writes the XML representation of the object to the specified XmlTextWriter.
        /// </summary>
        /// <param name="xtw"></param>
        /// <param name="context"></param>
        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            MemberWriter memberWriter = new MemberWriter();
            memberWriter.Write(this, xtw, context, type);
        }

        #region IQuery Members

        /// <summary>
        /// An empty member cannot act as a standalone query; these IQuery members throw.
        /// </summary>
        DataSource IQuery.DataSource { get { throw new NotSupportedException(); } }
        /// <summary>
        /// Returns a <see cref="Prism.Libraries.QuestionComposition.Data.Query"/> versiono of this object.
        /// </summary>
        Query IQuery.GetQueryObject() { throw new NotSupportedException(); }

        /// <summary>
        /// For internal use.
        /// </summary>
        public SlicerCollection Scope {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Returns the native subquery string.
        /// </summary>
        /// <returns></returns>
        public string GetNativeQueryString() {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Returns the native query string.
        /// </summary>
        /// <returns></returns>
        public string GetNativeQueryString(bool withTimeLevelCols) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the column value for this member caption expression.
        /// </summary>
        /// <param name="dataReader">A IDataRowReader with a MemberCaption column.</param>
        /// <returns>A string object representing the column value.</returns>
        object IQuery.GetValue(IDataRowReader dataReader) {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Returns the column value for this member caption expression.
        /// </summary>
        /// <param name="dataReader">A UalDataReader with a MemberCaption column.</param>
        /// <returns>A string object representing the column value.</returns>
        object IQuery.GetValue(UalDataReader dataReader) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns query manifest.
        /// </summary>
        /// <returns></returns>
        QueryManifest IQuery.GetManifest() {
            // The manifest is the one IQuery member that works here, built from this member alone.
            return new QueryManifest(this);
        }
        #endregion // IQuery Members

        #region IUalExpression Members

        /// <summary>
        /// Returns the flat query execution expression for this OLAP calculation object.
        /// </summary>
        /// <returns>The query execution expression.</returns>
        public string ToFlatExpression() {
            // The empty member is addressed by a fixed marker under its dimension's expression,
            // not by its own unique name.
            return this.ParentDimension.ToFlatExpression() + ".<EmptyMember>";
        }

        /// <summary>
        /// Returns the reconstructable expression for this OLAP calculation object.
        /// </summary>
        /// <returns>The query execution expression.</returns>
        public string ToExpression() {
            return this.ParentDimension.ToExpression() + ".<EmptyMember>";
        }

        #endregion // IUalExpression Members
    }
}
