using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	/// This class behaves like the abstract member, but explicitly adds the 'RelativeLevel' property.
	/// </summary>
	/// <remarks>
	/// The same VirtualMember object has no choice but to govern different concrete levels - the properties it exposes are meta, because their value is calculated dynamically by walking up some chain. This class deals with concrete levels; it is used as a point of reference when evaluating heterogeneous expressions containing virtual members.
	/// </remarks>
	public class VirtualMember : MemberBase, IMember, IMemberExpression, IMetadataElement, IAssignable, IValidatable, ISerializable, IUalExpression, Prism.Runtime.Common.Collections.IDictionaryElement, ITuple, IQuery
	{
		// used as attribute-based members for text comparisson
		private string virtualAttributeName;
		private string virtualAttributeValue;
		private string virtualCaption;

		// used as unique member
		private string uniqueName;

		// used as temporal members for data comparisson
		private object tag;

		private int year;		// always 4-digit
		private int quarter;	// 1-4
		private int month;		// 1-12
		private int day;		// 1-31
		private int hour;		// 00-23
		private int minute;		// 00-59
		private int second;		// 00-59

		private MemberEqualityMethod equalityMethod;

		/// <summary>
		/// Defines how to use this member. Also used as serialization method.
		/// </summary>
		private VirtualMemberApplicationMethod resultsFrom;
		/// <summary>
		/// Defines how to apply this member to the results (i.e. as "normal" members, descendants or ancestors).
		/// </summary>
		/// <remarks>
		/// The results will be altered. 
		///		In the case of "virtual self", the resulting values not existing in the member set are set to NaN. 
		///		In the case of "virtual descendants", each value is repeated for the number of descendant members.
		///		In the case of "virtual ancestors", values are chunked according to the ancestor members.
		/// Defaults to "Self".
		/// </remarks>
		private VirtualMemberApplicationMethod applicationMethod;
		/// <summary>
		/// Defines the application level of the application method. Only makes sense for virtual descendants and virtual ancestors application methods.
		/// </summary>
		private ILevel applicationLevel;

		// the corresponding RealLevel or null
		private ILevel relativeLevel;

		// slicers containing the members used to equalize the slicing process
		private SlicerCollection scope;

		internal void SetResultsFrom(VirtualMemberApplicationMethod value) 
		{ 
			resultsFrom = value; 
		}
		internal void SetRelativeLevel(ILevel value) 
		{ 
			relativeLevel = value; 
		}

		/// <summary>
		/// Constructor deriving the application method from the levels.
		/// </summary>
		/// <param name="parentLevel">Parent level. Cannot be null.</param>
		/// <param name="applicationLevel">Application level. Can be null. Must be equal to, above or below the virtual member's parent level.</param>
		private VirtualMember(ILevel parentLevel, ILevel applicationLevel, int i)
		{
			// A null parent level only passes this check when the application level is null too;
			// the assignments below still read parentLevel.ParentDimension, so a null parent ends
			// in a NullReferenceException rather than a usable member.
			if (parentLevel == null)
			{
				if (applicationLevel != null)
				{
					throw new ArgumentException("Argument 'applicationLevel' must be null.");
				}
				this.applicationMethod = VirtualMemberApplicationMethod.Self;
			}
			else if (applicationLevel != null)
			{
				// Levels are compared by reference, both here and when picking Self below, so two
				// distinct level objects that describe the same level count as different.
				if (applicationLevel.ParentDimension != parentLevel.ParentDimension)
				{
					throw new ArgumentException("Both levels must belong to the same dimension.");
				}
				if (applicationLevel == parentLevel)
				{
					this.applicationMethod = VirtualMemberApplicationMethod.Self;
				}
				else if (applicationLevel.Ordinal > parentLevel.Ordinal)
				{
					this.applicationMethod = VirtualMemberApplicationMethod.Descendants;
				}
				else
				{
					this.applicationMethod = VirtualMemberApplicationMethod.Ancestors;
				}
			}
			else
			{
				this.applicationMethod = VirtualMemberApplicationMethod.Self;
			}

			// Every public constructor chains through here, so these are the defaults a member
			// starts from before its own fields are set.
			this.parentLevel = parentLevel;
			this.parentDimension = parentLevel.ParentDimension;
			this.dataSource = parentLevel.ParentDataSource;
			// Each member gets a fresh Guid as its unique name; only the internal overloads
			// replace it with a caller-supplied name, for instance when a member is rebuilt with a
			// known identity.
			this.uniqueName = Guid.NewGuid().ToString();
			this.name = string.Empty;
			this.caption = string.Empty;
			this.virtualAttributeName = null;
			this.virtualAttributeValue = null;
			this.virtualCaption = null;
			this.applicationLevel = applicationLevel;
			// -1 marks a date part as unset. Only the date-time constructor sets all six parts,
			// and the quarter constructor sets just year and quarter, so any other member keeps -1
			// in every one of them.
			this.year = -1;
			this.quarter = -1;
			this.month = -1;
			this.day = -1;
			this.hour = -1;
			this.minute = -1;
			this.second = -1;
			// Each member gets its own empty scope, so slicers added through Scope stay local to
			// this member.
			this.scope = new SlicerCollection();
		}
		/// <summary>
		/// Constructor for an attribute-based member with a custom unique name.
		/// </summary>
		/// <param name="parentLevel">Parent level. Cannot be null.</param>
		/// <param name="uniqueName">Unique name. Cannot be null.</param>
		internal VirtualMember(ILevel parentLevel, string uniqueName, string attributeName, string attributeValue)
			: this(parentLevel, attributeName, attributeValue)
		{
			if (uniqueName == null)
			{
				throw new ArgumentNullException("uniqueName");
			}
			this.uniqueName = uniqueName;
		}
		/// <summary>
		/// The int parameter is never read; it only makes this overload's signature distinct from
		/// the attribute-based one with the same string parameters.
		/// </summary>
		internal VirtualMember(ILevel parentLevel, string uniqueName, string caption, int dummy) 
			: this(parentLevel, caption)
		{
			if (uniqueName == null)
			{
				throw new ArgumentNullException("uniqueName");
			}
			this.uniqueName = uniqueName;
		}
		/// <summary>
		/// The Guid assigned by the base constructor is overwritten only after every date part has
		/// been stored.
		/// </summary>
		internal VirtualMember(ILevel parentLevel, string uniqueName, int year, int month, int day, int hour, int minute, int second) :
			this(parentLevel, year, month, day, hour, minute, second)
		{
			if (uniqueName == null)
			{
				throw new ArgumentNullException("uniqueName");
			}
			this.uniqueName = uniqueName;
		}
		internal VirtualMember(ILevel parentLevel, string uniqueName, LevelTypes levelType, int year, int quarter) :
			this(parentLevel, levelType, year, quarter)
		{
			if (uniqueName == null)
			{
				throw new ArgumentNullException("uniqueName");
			}
			this.uniqueName = uniqueName;
		}

		// attribute-based members
		/// <summary>
		/// Constructor for an attribute-based member.
		/// </summary>
		/// <param name="parentLevel">Parent level. Cannot be null.</param>
		/// <param name="attributeName">Attribute name. Cannot be null.</param>
		/// <param name="attributeValue">Attribute value. Cannot be null.</param>
		public VirtualMember(ILevel parentLevel, string attributeName, string attributeValue) :
			this(parentLevel, null, default(int))
		{
			if (attributeName == null)
			{
				throw new ArgumentNullException("attributeName");
			}
			else if (attributeValue == null)
			{
				throw new ArgumentNullException("attributeValue");
			}
			this.equalityMethod = MemberEqualityMethod.MemberAttribute;
			this.virtualAttributeName = attributeName;
			this.virtualAttributeValue = attributeValue;
		}
		/// <summary>
		/// The application level is validated against the parent level by the chained constructor,
		/// which also derives the application method; the assignment below stores the same value
		/// again.
		/// </summary>
		public VirtualMember(ILevel parentLevel, string attributeName, string attributeValue, ILevel applicationLevel) :
			this(parentLevel, applicationLevel, default(int))
		{
			if (attributeName == null)
			{
				throw new ArgumentNullException("attributeName");
			}
			else if (attributeValue == null)
			{
				throw new ArgumentNullException("attributeValue");
			}
			this.equalityMethod = MemberEqualityMethod.MemberAttribute;
			this.virtualAttributeName = attributeName;
			this.virtualAttributeValue = attributeValue;
			this.applicationLevel = applicationLevel;
		}

		/// <summary>
		/// Constructor with default application method.
		/// </summary>
		/// <param name="parentLevel">Parent level. Cannot be null.</param>
		/// <param name="caption">Custom caption matching one of the level's members.</param>
		public VirtualMember(ILevel parentLevel, string caption) :
			this(parentLevel, null, default(int))
		{
			if (caption == null)
			{
				throw new ArgumentNullException("caption");
			}

			this.equalityMethod = MemberEqualityMethod.MemberCaption;
			this.virtualCaption = caption;
		}
		/// <summary>
		/// Constructor with custom application method.
		/// </summary>
		/// <param name="parentLevel">Parent level. Cannot be null.</param>
		/// <param name="caption">Custom caption matching one of the level's members.</param>
		/// <param name="applicationLevel">Application level. Can be null. Must be equal to, above or below the virtual member's parent level.</param>
		public VirtualMember(ILevel parentLevel, string caption, ILevel applicationLevel) :
			this(parentLevel, applicationLevel, default(int))
		{
			if (caption == null)
			{
				throw new ArgumentNullException("caption");
			}
			// This only throws when the method is not Self while applicationLevel is null. The
			// chained constructor picks Self whenever applicationLevel is null, so as written this
			// condition never holds.
			if (this.applicationMethod != VirtualMemberApplicationMethod.Self && applicationLevel == null)
			{
				throw new ArgumentNullException("applicationLevel");
			}
			this.equalityMethod = MemberEqualityMethod.MemberCaption;
			this.virtualCaption = caption;
			this.applicationLevel = applicationLevel;
		}

		/// <summary>
		/// Constructor for a date time member.
		/// </summary>
		/// <param name="year">Full year, i.e. 2006. Can be in conjunction with intermediate levels.</param>
		public VirtualMember(ILevel parentLevel, int year, int month, int day, int hour, int minute, int second) :
			this(parentLevel, null, default(int))
		{
			this.equalityMethod = MemberEqualityMethod.DateTime;
			this.day = day;
			this.month = month;
			this.year = year;
			this.hour = hour;
			this.minute = minute;
			this.second = second;
		}
		/// <summary>
		/// Constructor for a Quarter member with a date.
		/// </summary>
		/// <param name="year">Full year, i.e. 2006.</param>
		/// <param name="n">Quarter is an integer between 1 and 4.</param>
		public VirtualMember(ILevel parentLevel, LevelTypes levelType, int year, int n) :
			this(parentLevel, null, default(int))
		{
			this.equalityMethod = MemberEqualityMethod.DateTime;
			this.year = year;
			if (levelType == LevelTypes.Time_Quarters)
			{
				if (parentLevel.LevelType != LevelTypes.Time_Quarters)
				{
					throw new ArgumentException("Expecting Quarters level");
				}
				this.quarter = n;
			}
			else
			{
				throw new ArgumentException(string.Format("Value '{0}' not supported.", levelType));
			}
		}
		/// <summary>
		/// Gets the equality method used to filter the data.
		/// </summary>
		public MemberEqualityMethod EqualityMethod { get { return this.equalityMethod; } }
		/// <summary>
		/// Gets the application method of this member. Used as serialization method to allow subclasses to overwrite the value.
		/// </summary>
		public VirtualMemberApplicationMethod ResultsFrom
		{ 
			get
			{ 
				return this.resultsFrom;
			} 
		}
		/// <summary>
		/// Gets the application method of this member.
		/// </summary>
		public VirtualMemberApplicationMethod ApplicationMethod
		{ 
			get
			{
				return this.applicationMethod;
			} 
		}
		/// <summary>
		/// Gets the application level of this member.
		/// </summary>
		public ILevel ApplicationLevel
		{
			get
			{
				return this.applicationLevel;
			}
		}
		/// <summary>
		/// Gets the corresponding concrete level of the virtual member.
		/// </summary>
		public ILevel RelativeLevel { get { return this.relativeLevel; } }
		/// <summary>
		/// Gets the attribute name.
		/// </summary>
		public string AttributeName { get { return this.virtualAttributeName; } }
		/// <summary>
		/// Gets the attribute value. Used as search criteria when evaluating virtual members.
		/// </summary>
		public string AttributeValue { get { return this.virtualAttributeValue; } }
		/// <summary>
		/// Gets the caption.
		/// </summary>
		public override string Caption
		{
			get
			{
				return this.virtualCaption;
			}
		}
		/// <summary>
		/// Gets the year of this virtual member.
		/// </summary>
		public int Year
		{
			get
			{
				return this.year;
			}
		}
		/// <summary>
		/// Gets the quarter (if applicable).
		/// </summary>
		public int Quarter
		{
			get
			{
				return quarter;
			}
		}
		/// <summary>
		/// Gets the month (only for DateTime members).
		/// </summary>
		public int Month
		{
			get
			{
				return this.month;
			}
		}
		/// <summary>
		/// Gets the day (only for DateTime members).
		/// </summary>
		public int Day
		{
			get
			{
				return this.day;
			}
		}
		/// <summary>
		/// Gets the hour (only for DateTime members).
		/// </summary>
		public int Hour
		{
			get
			{
				return this.hour;
			}
		}
		/// <summary>
		/// Gets the minute (only for DateTime members).
		/// </summary>
		public int Minute
		{
			get
			{
				return this.minute;
			}
		}
		/// <summary>
		/// Gets the second (only for DateTime members).
		/// </summary>
		public int Second
		{
			get
			{
				return this.second;
			}
		}

		/// <summary>
		/// This is false whenever the dimension is not a time dimension. Otherwise it compares the
		/// dimension's year level with the parent level by reference; the sibling properties below
		/// follow the same pattern.
		/// </summary>
		public bool IsYear
		{
			get
			{
				if (this.ParentDimension is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
				{
					Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension dimension = this.ParentDimension as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension;
					return dimension.YearLevel == this.ParentLevel;
				}
				return false;
			}
		}
		public bool IsQuarter
		{
			get
			{
				if (this.ParentDimension is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
				{
					Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension dimension = this.ParentDimension as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension;
					return dimension.QuarterLevel == this.ParentLevel;
				}
				return false;
			}
		}
		public bool IsWeek
		{
			get
			{
				if (this.ParentDimension is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
				{
					Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension dimension = this.ParentDimension as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension;
					return dimension.WeekLevel == this.ParentLevel;
				}
				return false;
			}
		}
		public bool IsMonth
		{
			get
			{
				if (this.ParentDimension is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
				{
					Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension dimension = this.ParentDimension as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension;
					return dimension.MonthLevel == this.ParentLevel;
				}
				return false;
			}
		}
		public bool IsDay
		{
			get
			{
				if (this.ParentDimension is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
				{
					Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension dimension = this.ParentDimension as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension;
					return dimension.DayLevel == this.ParentLevel;
				}
				return false;
			}
		}
		public bool IsHour
		{
			get
			{
				if (this.ParentDimension is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
				{
					Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension dimension = this.ParentDimension as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension;
					return dimension.HourLevel == this.ParentLevel;
				}
				return false;
			}
		}
		public bool IsMinute
		{
			get
			{
				if (this.ParentDimension is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
				{
					Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension dimension = this.ParentDimension as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension;
					return dimension.MinuteLevel == this.ParentLevel;
				}
				return false;
			}
		}
		public bool IsSecond
		{
			get
			{
				if (this.ParentDimension is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
				{
					Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension dimension = this.ParentDimension as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension;
					return dimension.SecondLevel == this.ParentLevel;
				}
				return false;
			}
		}
		/// <summary>
		/// Gets the parent dimension.
		/// </summary>
		public IDimension ParentDimension { get { return this.parentDimension; } }
		/// <summary>
		/// Gets the parent level.
		/// </summary>
		public ILevel ParentLevel { get { return this.parentLevel; } }
		/// <summary>
		/// Gets the uniquely identifying name of the virtual member.
		/// </summary>
		public string UniqueName { get { return this.uniqueName; } }

		public ParameterValueTypes GetValueType()
		{
			return ParameterValueTypes.MemberExpression;
		}

		/// <summary>
		/// Both overloads return this same instance rather than a copy, so a caller that changes
		/// the result also changes the original.
		/// </summary>
		public IAssignable DeepClone()
		{
			return this;
		}

		public IAssignable DeepClone(bool keepID)
		{
			return this;
		}

		public void Invalidate()
		{
			// do nothing
		}

		/// <summary>
		/// The member always reports itself as valid, and Invalidate does nothing, so this event is
		/// never raised from within this class.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return true;
			}
		}

		#region IValidatable Members
		private WeakEvent<EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");
		public event EventHandler OnValidStateChanged
		{
			add { this.OnValidStateChangedEvent.Add(value); }
			remove { this.OnValidStateChangedEvent.Remove(value); }
		}
		#endregion

		#region IAssignable Members

		/// <summary>
		/// Only the XmlTextWriter overload produces output; this string form always throws.
		/// </summary>
		public string Serialize(SerializationContext context, SerializationType type)
		{
			throw new NotImplementedException("");
		}

		public void Serialize(System.Xml.XmlTextWriter xtw, SerializationContext context, SerializationType type)
		{
			new MemberWriter().Write(this, xtw, context, type);
		}

		#endregion

		#region IDictionaryElement Members
		/// <summary>
		/// Keyed by UniqueName, so in a dictionary two members created with the same unique name
		/// collide.
		/// </summary>
		public object Key { get { return this.UniqueName; } }
		#endregion

		#region IQuery Members
		/// <summary>
		/// The member can act as a query only to supply a manifest and a scope; every data access
		/// through IQuery throws.
		/// </summary>
		DataSource IQuery.DataSource { get { throw new NotSupportedException(); } }
		Query IQuery.GetQueryObject()
		{
			throw new NotSupportedException();
		}
		public string GetNativeQueryString()
		{
			throw new NotSupportedException();
		}
		public string GetNativeQueryString(bool withTimeLevelCols)
		{
			throw new NotImplementedException();
		}
		public Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection Scope { get { return scope; } }
		object IQuery.GetValue(Databases.IDataRowReader dataReader)
		{
			throw new NotSupportedException();
		}
		object IQuery.GetValue(UalClient.UalDataReader dataReader)
		{
			throw new NotSupportedException();
		}
		QueryManifest IQuery.GetManifest()
		{
			return new QueryManifest(this);
		}
		#endregion

		/// <summary>
		/// The member acts as a one-dimensional tuple: every index returns the member itself and
		/// DimensionCount is always 1.
		/// </summary>
		public IMember this[int index] { get { return this; } }
		public int DimensionCount { get { return 1; } }
		/// <summary>
		/// Both expression forms return UniqueID, which is not the UniqueName field defined in this
		/// class.
		/// </summary>
		public string ToFlatExpression()
		{
			return this.UniqueID;
		}
		public string ToExpression()
		{
			return this.UniqueID;
		}
	}
}
