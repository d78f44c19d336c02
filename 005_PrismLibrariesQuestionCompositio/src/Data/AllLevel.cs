using System;
using System.Data;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;

namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	/// An AllLevel is an automatically created level object that represents 
	/// all values in the parent dimension.
	/// </summary>
	public class AllLevel: LevelBase, ILevel, ILevelExpression, IMetadataElement, IAssignable, IValidatable, ISerializable, IUalExpression, IDictionaryElement, IQuery
	{
		#region Constructors
		/// <summary>
		/// Registers itself in the session cache, so parentDimension must have a data source whose
		/// ParentConnection.Session is set. Throws ArgumentNullException when parentDimension is
		/// null.
		/// </summary>
		internal AllLevel(IDimension parentDimension, long ordinal) : base()
		{
			if (parentDimension == null)
			{
				throw new ArgumentNullException("parentDimension");
			}

			dataSource       = parentDimension.ParentDataSource;

			base.parentDimension = parentDimension;

			// Left null so the Members getter builds the single AllMember on first access.
			members = null;

			name          = CreateCaption();
			caption       = name;

			// Example: a dimension named "[Region]" gives "[Region].[All Level]".
			uniqueName    = CreateUniqueName(parentDimension.UniqueName);
			this.ordinal  = ordinal;

			UalSession session = dataSource.ParentConnection.Session;
			session.Cache.Put(this);
		}
		#endregion

		#region Freestate Interface Methods and Properties
		#region Metadata
		MetaDataLevel ILevel.Metadata
		{
			get; //Get is not exposed, but its present because the interface requires it.
			set; //Set is not exposed, but its present because the interface requires it.
		}
		#endregion
		#endregion

		#region Level Keygenerators
		/// <summary>
		/// Builds "&lt;dimension&gt;.[All Level]", doubling "]" inside the base value so the
		/// bracketed part stays parseable. Returns null when dimensionUniqueName is null.
		/// </summary>
		public static string CreateUniqueName(string dimensionUniqueName)
		{
			if (dimensionUniqueName != null)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder();
				builder.Append(dimensionUniqueName);
				builder.Append(".");
				builder.Append("[");
				for(int j = 0; j<ALL_LEVEL_BASE_VALUE.Length; j++)
				{
					if((j<ALL_LEVEL_BASE_VALUE.Length - 1) && ALL_LEVEL_BASE_VALUE.Substring(j, 1) == "]")
					{
						builder.Append("]");
						builder.Append("]");
					}
					else
					{
						builder.Append(ALL_LEVEL_BASE_VALUE[j]);
					}
				}
				builder.Append("]");
				return builder.ToString();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Name and caption are both the constant "All Level" for every dimension.
		/// </summary>
		public static string CreateCaption()
		{
			return ALL_LEVEL_BASE_VALUE;
		}
		#endregion

		#region Members
		private const string ALL_LEVEL_BASE_VALUE = "All Level";
		#endregion

		#region Properties
		/// <summary>
		/// Gets the caption of this level.
		/// </summary>
		/// <value>The caption text.</value>
		public override string Caption
		{
			// Only the getter is overridden, so assigning Caption still runs the base setter,
			// which rejects null.
			get
			{
				return caption;
			}
		}

		/// <summary>
		/// Gets the member collection for this level.
		/// </summary>
		/// <value>A collection of IMember objects.</value>
		public override MemberReadOnlyCollection Members
		{
			get
			{
				//double-checked lock pattern.
				if (members == null)
				{
					// Built once under dataSource.SyncRoot and holds exactly one AllMember. A
					// member with the same unique name already in the session cache is reused
					// instead of a new one being created.
					lock (dataSource.SyncRoot)
					{
						if (members == null)
						{
							MemberReadOnlyCollection newMembers = new MemberReadOnlyCollection();
							string allMemberUniqueName = AllMember.CreateUniqueName(this.ParentDimension);
							UalSession session = dataSource.ParentConnection.Session;
							AllMember newMember = null;
							if(session.Cache.HasMember(dataSource, allMemberUniqueName))
							{
								newMember = (AllMember)session.Cache.GetMember(dataSource, allMemberUniqueName);
							}
							else
							{
								newMember = new AllMember(this);
							}
							newMembers.Add(newMember);
							members = newMembers;
						}
					}

				}
				return members;
			}
		}
		#endregion

		#region Methods
	
		#region GetNullMember
		/// <summary>
		/// AN ALL LEVEL MUST ALWAYS BE VALID.
		/// </summary>
		/// <returns></returns>
		public IMember GetNullMember()
		{
			throw new NotSupportedException();
		}
		#endregion

		#region Cloning
		/// <summary>
		/// Returns the same instance instead of a copy; keepID has no effect.
		/// </summary>
		public IAssignable DeepClone()
		{
			return this;
		}

		public IAssignable DeepClone(bool keepID)
		{
			return this;
		}
		#endregion

		#region Serialization Methods (ISerializable)
		/// <summary>
		/// Represents the AllLevels into a XML string.
		/// </summary>
		public string Serialize(SerializationContext context, SerializationType type)
		{
			AllLevelWriter writer = new AllLevelWriter();

			return writer.Write(this, context, type);
		}


		/// <summary>
		/// Represents the AllLevels into a XML string.
		/// </summary>
		/// <param name="xtw">Supplies an XML text writer to append the AllLevelss information to.</param>
		public void Serialize(System.Xml.XmlTextWriter xtw, SerializationContext context, SerializationType type)
		{
			AllLevelWriter writer = new AllLevelWriter();

			writer.Write(this, xtw, context, type);
		}
		#endregion

		#region IQuery Members
		DataSource IQuery.DataSource
		{
			get
			{
				return dataSource;
			}
		}

		Query IQuery.GetQueryObject()
		{
			// Apart from DataSource and GetManifest, the IQuery members of an all level always
			// throw NotSupportedException.
			throw new NotSupportedException();
		}

		public SlicerCollection Scope
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public string GetNativeQueryString()
		{
			throw new NotSupportedException();
		}

		public string GetNativeQueryString(bool withTimeLevelCols)
		{
			throw new NotSupportedException();
		}

		object IQuery.GetValue(IDataRowReader dataReader)
		{
			throw new NotSupportedException();
		}

		object IQuery.GetValue(UalDataReader dataReader)
		{
			throw new NotSupportedException();
		}

		QueryManifest IQuery.GetManifest()
		{
			return new QueryManifest(this);
		}
		#endregion

		#region Expressions
		/// <summary>
		/// Both forms are the unique name, e.g. "[Region].[All Level]".
		/// </summary>
		public string ToFlatExpression()
		{
			return UniqueID;
		}

		public string ToExpression()
		{
			return UniqueID;
		}
		#endregion
		#endregion
	}
}
