/*
 * Represents one level of a dimension. The level is built from level metadata, can be registered
 * in the session cache, and exposes lazily created member and attribute collections. Members are
 * filled from query results in one of two ways: by running a descendants-slicer query against the
 * analytic database, or through the IQuery.GetValue callbacks. In both cases the members are
 * sorted chronologically when the parent is a time dimension with date-time members. Reset clears
 * both collections. The same descendants-slicer query is exposed through GetQueryObject and
 * GetNativeQueryString.
 */
using System;
using System.Data;
using System.Xml;

using Prism;
            
using Prism.Runtime;            
using Prism.Runtime.UAS.Providers;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Sorting;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;

using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Tools;

namespace Prism.Libraries.QuestionComposition.Data
{
	public class Level : LevelBase, ILevel, Prism.Libraries.QuestionComposition.Data.Calculations.ILevelExpression, IMetadataElement, Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable, Prism.Libraries.QuestionComposition.Data.Parameterization.IValidatable, Prism.Libraries.QuestionComposition.Serialization.ISerializable, IUalExpression, IQuery, Prism.Runtime.UAS.Providers.ILevelInfo, Prism.Runtime.Common.Collections.IDictionaryElement
	{
		/// <summary>
		/// This is the source of BaseColumn and the level type. The Metadata and Caption setters
		/// keep it in step with the level's own fields.
		/// </summary>
		Prism.Libraries.QuestionComposition.Metadata.MetaDataLevel metadata;
		/// <summary>
		/// Created on first read of Scope, under the data source's SyncRoot.
		/// </summary>
		Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection scope;

		void OnNewMember(IMember member)
		{
			members.Add(member);
		}

		void OnNewAttribute(MemberAttribute attribute)
		{
			memberAttributes.Add(attribute);
		}

		/// <summary>
		/// Replaces the member collection with one measure per metadata measure, in metadata order.
		/// A member already in the session cache under the derived unique name is reused; otherwise
		/// a new Measure is constructed.
		/// </summary>
		void CreateMeasuresFromMetadata()
		{
			members = new MemberReadOnlyCollection();

			for(int i = 0; i < this.Metadata.Measures.Count; i++)
			{
				string measureUniqueName = ParentDataSource.CreateMeasureUniqueName(this.Metadata.Measures[i]);
				
				IMember measure;
				if(dataSource.ParentConnection.Session.Cache.HasMember(dataSource, measureUniqueName))
				{
					measure = dataSource.ParentConnection.Session.Cache.GetMember(dataSource, measureUniqueName);
				}
				else
				{
					measure = new Measure(dataSource, this, this.Metadata.Measures[i], true);        
				}
				members.Add(measure);   
			}
		}
		
		/// <summary>
		/// Replaces the member collection with the rows returned by this level's descendants-slicer
		/// query.
		/// </summary>
		void CreateMembersFromServer()
		{
			members = new MemberReadOnlyCollection();
		
			DescendantsSlicer slicer = DescendantsSlicer.Create(this);
            
            Prism.Libraries.QuestionComposition.UalClient.UalSession session = ParentDataSource.ParentConnection.Session;
			IAnalyticDatabase analytics = ParentDataSource.AnalyticDatabase;

			try
			{
				// The connection is opened before the query runs, and the finally block closes it
				// even if the read throws.
				analytics.OpenConnection();

				Query query = slicer.GetQueryObject();

                // Paging is passed on as a new PagingInfo built from this level's row count and
                // offset.
                if (this.PagingInfo != null)
					query.PagingInfo = new PagingInfo(this.PagingInfo.RowCount, this.PagingInfo.RowOffset);

				IDbReader dataReader = analytics.ExecutePivotReader(query);
				
				using(UalDataReader reader = new UalDataReader(dataReader, query))
				{
					while(reader.Read())
					{
						// The first foreground member of each row is taken as the level member.
						// Unlike IQuery.GetValue, this path does not skip duplicates.
						IMember member = reader.ForegroundMembers[0];

						OnNewMember(member);
					}
				}
			}
			finally 
			{
				analytics.CloseConnection();
			}

            // The time-member sort runs only for a time dimension that reports date-time members.
            // Otherwise the order returned by the server is kept.
            if (this.ParentDimension is ITimeDimension && (this.ParentDimension as ITimeDimension).HasDateTimeMembers)
            {
                ISorter sorter = new FastQuickSorter(new TimeMemberComparer(), new TimeMemberSwapper());
                sorter.Sort(members);
            }
		}

		/// <summary>
		/// Produces an empty collection; nothing is read from the server.
		/// </summary>
		void CreateMemberAttributesFromServer()
		{
			memberAttributes = new MemberAttributeReadOnlyCollection();
		}

		#region Constructors

		/// <summary>
		/// The unique name comes from the metadata when it is non-empty; otherwise the data source
		/// derives it. Both collections start null so the lazy getters create them on first use.
		/// </summary>
		internal Level(Dimension parentDimension, long ordinal, MetaDataLevel metadata, bool addToCache)	
		{
			if (parentDimension == null)
				throw new ArgumentNullException("parentDimension");

			if (metadata == null)
				throw new ArgumentNullException("metadata");

			this.dataSource = parentDimension.ParentDataSource;

			if(!string.IsNullOrEmpty(metadata.UniqueName))
			{
				uniqueName = metadata.UniqueName;
			}
			else
			{
				uniqueName = dataSource.CreateLevelUniqueName(metadata);
			}

			this.name = metadata.BaseColumn;
			this.caption = metadata.Caption;
			this.levelType = metadata.LevelType;

			this.parentDimension = parentDimension;
			this.metadata = metadata;

			this.ordinal = ordinal;

			this.members = null;
			this.memberAttributes = null;

			if(addToCache)
			{
                Prism.Libraries.QuestionComposition.UalClient.UalSession session = dataSource.ParentConnection.Session;
				dataSource.ParentConnection.Session.Cache.Put(this);
			}
		}		

		/// <summary>
		/// Unlike the other constructor, this one takes its members directly and always puts the
		/// level into the session cache.
		/// </summary>
		internal Level(
			Dimension parentDimension,
			MemberReadOnlyCollection members,
			long ordinal, 
			string uniqueName,
			MetaDataLevel metadata)
		{
			if (parentDimension == null)
				throw new ArgumentNullException("parentDimension");

            if (metadata == null)
                throw new ArgumentNullException("metadata");
            
		    if (uniqueName == null)
				throw new ArgumentNullException("uniqueName");

			this.dataSource = parentDimension.ParentDataSource;

			this.caption = metadata.Caption;
			this.name = metadata.BaseColumn;
			this.uniqueName = uniqueName;
			this.levelType = metadata.LevelType;

			this.parentDimension = parentDimension;
			this.metadata = metadata;

			this.ordinal = ordinal;

			this.members = null;
			this.memberAttributes = null;
			this.members = members;

            // The metadata is registered with the parent dimension's metadata only if no level
            // with the same key string is already present, so repeated construction does not add
            // duplicates.
            if (!parentDimension.Metadata.Levels.Contains(metadata.Key.ToString()))
                parentDimension.Metadata.Levels.Add(metadata);

            Prism.Libraries.QuestionComposition.UalClient.UalSession session = dataSource.ParentConnection.Session;
            session.Cache.Put(this);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// After a reset, Members returns a fresh empty collection and MemberAttributes rebuilds
		/// its own.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			members = null;
			memberAttributes = null;
		}

		#endregion

		#region Public Properties

		public override MemberReadOnlyCollection Members
		{
			get
			{
				// Only an empty collection is created here. Members are populated elsewhere, by
				// the server-loading method or IQuery.GetValue.
				if(members == null)
				{
					members = new MemberReadOnlyCollection();
				}
				return members;
			}
		}

		public override MemberAttributeReadOnlyCollection MemberAttributes
		{
			get
			{
				if(memberAttributes == null)
				{
					CreateMemberAttributesFromServer();
				}
				return memberAttributes;
			}
		}

		public override string BaseColumn
		{
			get { return metadata.BaseColumn; }
		}

		public MetaDataLevel Metadata
		{
			get 
			{ 
				return metadata; 
			}
			// Null is rejected. Only the level type is refreshed from the new metadata; the stored
			// name and caption are left as they were.
			set
			{
				if(value == null)
					throw new ArgumentNullException("value");

				metadata = value;
				this.levelType = value.LevelType;
			}
		}

		public override string Caption
		{
			get
			{
				return base.Caption;
			}
			// Both the level's field and its metadata receive the new caption, while the getter
			// reads it through the base class.
			set
			{
				caption = value;
				metadata.Caption = value;
			}
		}		

		#endregion

		#region Null Member

		/// <summary>
		/// Uses a fixed key and name to build the member's unique name, then looks that name up in
		/// the session cache by data source name. A new Member is created only on a cache miss,
		/// with its flag set when this level is not the dimension's last level.
		/// </summary>
		public IMember GetNullMember()
		{
			string memberkey = "A56A9FC261A143a48F6019F602ABF409";
			string membername = "N\\A";				
			string memberuniquename = this.dataSource.CreateMemberUniqueName(this.ParentDimension, this, memberkey);

            IMember member;

            if (!this.ParentDataSource.ParentConnection.Session.Cache.TryGetMember(this.ParentDataSource.Name, memberuniquename, out member))
			{
                member = new Member(ParentDataSource, this, memberkey, memberuniquename, membername, this != this.ParentDimension.LastLevel, true);
            }						
            			
			return member;
		}		

		#endregion

		#region IAssignable Members

		/// <summary>
		/// Returns this same instance rather than a copy, so changes made through the result apply
		/// to this level.
		/// </summary>
		IAssignable IAssignable.DeepClone()
		{
            return this;
		}

        IAssignable IAssignable.DeepClone(bool keepID)
        {
            return this;
        }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// A new LevelWriter is used for each call. This overload returns the output as a string,
		/// while the next one writes to the supplied XmlTextWriter.
		/// </summary>
		public string Serialize(SerializationContext context, SerializationType type)
		{
			LevelWriter serializer = new LevelWriter();

			return serializer.Write(this, context, type);
		}

		public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
		{
			LevelWriter serializer = new LevelWriter();

			serializer.Write(this, xtw, context, type);
		}

		#endregion
        
        #region IDictionaryElement Members

        /// <summary>
        /// Dictionary collections key levels by their unique name.
        /// </summary>
        object Prism.Runtime.Common.Collections.IDictionaryElement.Key
        {
            get { return this.UniqueName; }
        }
        #endregion

        #region ILevelInfo Members

        string ILevelInfo.Name
        {
            get { return this.Name; }
        }

        string ILevelInfo.BaseColumn
        {
            get { return this.BaseColumn; }
        }

        int ILevelInfo.LevelType
        {
            get { return (int)this.LevelType; }
        }

        long ILevelInfo.Ordinal
        {
            get { return this.Ordinal; }
        }

        IDimensionInfo ILevelInfo.ParentDimension
        {
            // Yields null when the parent dimension does not implement IDimensionInfo.
            get { return this.ParentDimension as IDimensionInfo; }
        }
        #endregion

        #region IQuery Members

        DataSource IQuery.DataSource
        { 
            get { return this.ParentDimension.ParentDataSource; } 
        }

        #endregion

        public Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection Scope
        {
            get
            {
                // Double-checked locking, so concurrent first reads end up with a single
                // collection.
                if (this.scope == null)
                {
                    lock (this.dataSource.SyncRoot)
                    {
                        if (this.scope == null)
                            this.scope = new Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection();
                    }
                }

                return this.scope;
            }
        }

        /// <summary>
        /// Builds a query with one row section holding a descendants slicer for this level, plus
        /// any paging copied from the level.
        /// </summary>
        public Prism.Libraries.QuestionComposition.Data.Query GetQueryObject()
		{
			Query query = new Query(this.ParentDimension.ParentDataSource);
			
			QuerySection querySection = new QuerySection();

			DescendantsSlicer slicer = DescendantsSlicer.Create(this);
            querySection.Slicers.Add(slicer);			

            query.Rows.Add(querySection);

            if (this.PagingInfo != null)
                query.PagingInfo = new PagingInfo(this.PagingInfo.RowCount, this.PagingInfo.RowOffset);

			return query;
		}

        /// <summary>
        /// Includes time-level columns by default.
        /// </summary>
        public string GetNativeQueryString()
        {
            return this.GetNativeQueryString(true);
        }

        public string GetNativeQueryString(bool withTimeLevelCols)
        {
            return this.GetQueryObject().GetNativeQueryString(withTimeLevelCols);
        }

        
        /// <summary>
        /// Rebuilds the members from the reader, taking the first tuple member of each row and
        /// skipping unique names already seen. For example, rows A, B, A yield [A, B]. The returned
        /// object is the same collection now stored in the level.
        /// </summary>
        object IQuery.GetValue(IDataRowReader dataReader)
        {
            this.members = new MemberReadOnlyCollection();

            while (dataReader.MoveNext())
            {
                IMember member = dataReader.AsTuple[0];

                if (!this.members.Contains(member.UniqueName))                
                    this.members.Add(member);
            }

            if (ParentDimension is ITimeDimension && (ParentDimension as ITimeDimension).HasDateTimeMembers)
            {
                ISorter sorter = new FastQuickSorter(new TimeMemberComparer(), new TimeMemberSwapper());
                sorter.Sort(members);
            }
            return members;
        }

        /// <summary>
        /// Same steps as the row-reader overload, but the member is read from the first foreground
        /// member.
        /// </summary>
        object IQuery.GetValue(UalDataReader dataReader)
        {
            this.members = new MemberReadOnlyCollection();

            while (dataReader.Read())
            {
                IMember member = dataReader.ForegroundMembers[0];

                if (!this.members.Contains(member.UniqueName))
                    this.members.Add(member);
            }

            if (ParentDimension is ITimeDimension && (ParentDimension as ITimeDimension).HasDateTimeMembers)
            {
                ISorter sorter = new FastQuickSorter(new TimeMemberComparer(), new TimeMemberSwapper());
                sorter.Sort(members);
            }
            return members;
        }

        QueryManifest IQuery.GetManifest()
        {
            return new QueryManifest(this);
        }
        #region ILevelExpression Members

        /// <summary>
        /// Both expression forms return UniqueID, not UniqueName.
        /// </summary>
        public string ToFlatExpression()
        {
            return this.UniqueID;
        }

        public string ToExpression()
        {
            return this.UniqueID;
        }

        #endregion        
    
	}
}
