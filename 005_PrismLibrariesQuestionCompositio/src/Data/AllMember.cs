/*
 * Represents the top "All" member of a dimension. Its unique name is the dimension's unique name
 * plus a bracketed fixed label, and its caption prefixes the dimension caption with "All". The
 * constructor derives these from the parent level's dimension and registers the instance in the
 * session cache. Its children are the members of the dimension's second level, either loaded
 * lazily from metadata or replaced by the rows of a query run through its IQuery implementation.
 * That query lists level 1's descendants under any scope slicers added to Scope.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data
{
	public class AllMember : MemberBase, IMember, IMemberExpression, IMetadataElement, IAssignable, IValidatable, ISerializable, IUalExpression, IDictionaryElement, ITuple, IQuery
	{
		#region Constants

		private const string ALL_MEMBER_BASE_VALUE = "All Member";

		#endregion

		#region Members

		private SlicerCollection scope;

		#endregion

		#region Constructors

		internal AllMember(ILevel parentLevel)
		{
			if (parentLevel == null)
			{
				throw new ArgumentNullException("parentLevel");
			}

			this.dataSource = ((ILevelExpression)parentLevel).ParentDimension.ParentDataSource;
			this.parentDimension = ((ILevelExpression)parentLevel).ParentDimension;
			// The unique name is computed first because the name is set to the same string.
			this.cf = CreateUniqueName(this.parentDimension);
			this.name = this.cf;
			this.caption = CreateCaption(this.parentDimension);
			this.parentLevel = parentLevel;
			this.parentDimension = ((ILevelExpression)parentLevel).ParentDimension;
			this.hasChildren = true;
			this.children = null;

			// Registration happens last, so the cached instance already has every field set.
			this.dataSource.ParentConnection.Session.Cache.Put(this);
		}

		#endregion

		#region Properties

		public override MemberReadOnlyCollection GetDescendants(ILevel level)
		{
			if (level == null)
			{
				throw new ArgumentNullException("level");
			}

			// The level's full member list is returned unfiltered.
			return level.Members;
		}

		public override MemberReadOnlyCollection Children
		{
			get
			{
				// Filled only on first access. A dimension with a single level yields an empty
				// collection. Either GetValue overload replaces this cache with query results.
				if (this.children == null)
				{
					this.children = new MemberReadOnlyCollection();

					if (this.ParentDimension.Levels.Count > 1)
					{
						for (int i = 0; i < this.ParentDimension.Levels[1].Members.Count; i++)
						{
							this.children.Add(this.ParentDimension.Levels[1].Members[i]);
						}
					}
				}

				return this.children;
			}
		}

		#endregion

		#region IAssignable

		public new IAssignable DeepClone()
		{
			// The same instance is returned, so callers that "clone" share this member and its
			// scope.
			return this;
		}

		public new IAssignable DeepClone(bool keepID)
		{
			return this;
		}

		#endregion

		#region IDictionaryElement

		public new string UniqueID
		{
			get
			{
				return this.UniqueName;
			}
			set
			{
				// The ID is always the unique name, so it cannot be assigned.
				throw new NotSupportedException();
			}
		}

		#endregion

		#region Public Methods

		public string Serialize(SerializationContext context, SerializationType type)
		{
			MemberWriter memberWriter = new MemberWriter();

			return memberWriter.Write(this, context, type);
		}

		public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
		{
			MemberWriter memberWriter = new MemberWriter();

			memberWriter.Write(this, xtw, context, type);
		}

		#endregion

		#region Public Static Methods

		public static string CreateUniqueName(IDimension parentDimension)
		{
			if (parentDimension == null)
			{
				return null;
			}

			StringBuilder newUniqueName = new StringBuilder();

			newUniqueName.Append(parentDimension.UniqueName);
			newUniqueName.Append(".");
			newUniqueName.Append("[");

			// Each "]" in the label is written twice, escaping it inside the brackets. The label
			// has none, so a dimension "[Product]" yields "[Product].[All Member]".
			for (int i = 0; i < ALL_MEMBER_BASE_VALUE.Length; i++)
			{
				if ((i < ALL_MEMBER_BASE_VALUE.Length - "]".Length) && ALL_MEMBER_BASE_VALUE.Substring(i, "]".Length) == "]")
				{
					newUniqueName.Append("]");
					newUniqueName.Append("]");
					continue;
				}

				newUniqueName.Append(ALL_MEMBER_BASE_VALUE[i]);
			}

			newUniqueName.Append("]");

			return newUniqueName.ToString();
		}

		public static string CreateCaption(IDimension parentDimension)
		{
			if (parentDimension == null)
			{
				return null;
			}

			// For example, a dimension captioned "Product" gives "All Product".
			return "All " + ((IMetadataElement)parentDimension).Caption;
		}

		#endregion

		#region IQuery

		DataSource IQuery.DataSource
		{
			get { return this.ParentDataSource; }
		}

		public SlicerCollection Scope
		{
			get
			{
				// Double-checked locking on the data source's SyncRoot makes concurrent first
				// reads share one collection.
				if (scope == null)
				{
					lock (this.dataSource.SyncRoot)
					{
						if (scope == null)
						{
							scope = new SlicerCollection();
						}
					}
				}

				return scope;
			}
		}

		public Query GetQueryObject()
		{
			Query query = new Query(this.ParentDimension.ParentDataSource);
			QuerySection row = new QuerySection();
			// Level index 1 must exist, so this needs a dimension with at least two levels.
			DescendantsSlicer none = DescendantsSlicer.Create(this.ParentDimension.Levels[1]);
			row.Slicers.Add(none);
			query.Rows.Add(row);
			// The scope slicers are copied in, so they restrict the rows the query returns.
			query.Scope.AddRange(this.Scope);

			return query;
		}

		public string GetNativeQueryString()
		{
			// Defaults to including time-level columns.
			return this.GetNativeQueryString(true);
		}

		public string GetNativeQueryString(bool withTimeLevelCols)
		{
			return GetQueryObject().GetNativeQueryString(withTimeLevelCols);
		}

		object IQuery.GetValue(IDataRowReader dataReader)
		{
			// Each call discards the previous children, so Children then reflects only this
			// result. Rows are added without duplicate checks.
			this.children = new MemberReadOnlyCollection();

			while (dataReader.MoveNext())
			{
				this.children.Add(dataReader.AsTuple[0]);
			}

			return this.children;
		}

		object IQuery.GetValue(Prism.Libraries.QuestionComposition.UalClient.UalDataReader dataReader)
		{
			this.children = new MemberReadOnlyCollection();

			while (dataReader.Read())
			{
				// Rows whose first foreground member is already present, matched by unique name,
				// are skipped, so each member appears once.
				if (!children.Contains(dataReader.ForegroundMembers[0].UniqueName))
				{
					children.Add(dataReader.ForegroundMembers[0]);
				}
			}

			return this.children;
		}

		QueryManifest IQuery.GetManifest()
		{
			return new QueryManifest(this);
		}

		#endregion

		#region IExpression

		public string ToFlatExpression()
		{
			// Both expression forms are just the unique name.
			return this.UniqueID;
		}

		public string ToExpression()
		{
			return this.UniqueID;
		}

		#endregion
	}
}
