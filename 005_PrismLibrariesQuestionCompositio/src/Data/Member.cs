/*
 * Represents one member of an analytic database dimension. It creates itself through static
 * factories that first look up the session cache by unique name, and it loads its children,
 * descendants, sub-tree and ancestors from the server only when they are first asked for. Results
 * arrive through the OnNew callbacks or the IQuery readers and are kept in the children list and
 * the ancestor and attribute dictionaries until Reset clears them. For OLAP connections, date
 * information for time members is worked out once, on first access, from the bracketed unique
 * name, with the caption as a fallback. Captions for time levels are built lazily from that date
 * information.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Xml;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Sorting;
using Prism.Runtime.UAS.Providers;


namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	/// The Member object represents a non-aggregate memeber from a dimension of an analytics database.
	/// </summary>
	public partial class Member : MemberBase, IMember, IMemberExpression, IMetadataElement, IAssignable, IValidatable, ISerializable, IUalExpression, IDictionaryElement, ITuple, IQuery, IMemberInfo
	{
		/// <summary>
		/// Holds no other value than null in the code shown here; both constructors set it to null.
		/// </summary>
		Level requestedAncestorLevel = null;
		/// <summary>
		/// Attribute name mapped to every value reported for it, in arrival order; filled by
		/// OnNewAttribute and read by GetMemberAttributeAllValues.
		/// </summary>
		Dictionary<string, List<object>> attributeValues;
		/// <summary>
		/// Unique name of an ancestor's level mapped to that ancestor's unique name; GetAncestor
		/// uses the stored name to fetch the member from the session cache.
		/// </summary>
		Dictionary<string, string> ancestors;
		bool hasDateTime;
		/// <summary>
		/// True while the date information still has to be derived from the unique name; cleared by
		/// the first read of HasDateTimeInfo or DateTimeInfo and set again by Reset.
		/// </summary>
		bool getOlapDateTime;
		MemberDateTime dateTime;
		/// <summary>
		/// Created on first read of Scope, under the data source's SyncRoot lock.
		/// </summary>
		SlicerCollection scope;

		/// <summary>
		/// Sets the level and takes the dimension from that level, so the two always agree; a null
		/// level throws before anything is changed.
		/// </summary>
		internal virtual void SetParentLevel(Level parentLevel)
		{
			if (parentLevel == null)
				throw new ArgumentNullException("parentLevel");

			base.parentLevel = parentLevel;
			this.parentDimension = parentLevel.ParentDimension;
		}

		void OnNewChild(IMember member)
		{
			// Expects children to exist already; CreateChildrenFromServer and the IQuery readers
			// create the collection before adding to it.
			children.Add(member);
		}

		void OnNewParent(IMember member)
		{
			parentMember = member;
		}

		void OnNewAncestor(IMember member)
		{
			// Dictionary.Add throws ArgumentException if an ancestor for the same level unique
			// name is reported twice.
			ancestors.Add(member.ParentLevel.UniqueName, member.UniqueName);
		}

		void OnNewAttribute(string name, object value)
		{
			List<object> list;

			// Groups values by attribute name: the first value creates the list, later values,
			// duplicates included, are appended to it.
			if (!attributeValues.ContainsKey(name))
			{
				list = new List<object>();
				attributeValues.Add(name, list);
			}
			else
				list = attributeValues[name];

			list.Add(value);
		}

		void CreateChildrenFromServer()
		{
			// Replaces any earlier list, so children loaded before are dropped, not merged.
			children = new MemberReadOnlyCollection();

			// Children are the descendants one level below this member's level, so the dimension
			// must have a level at Ordinal + 1.
			ILevel level = ParentDimension.Levels[this.ParentLevel.Ordinal + 1];
			DescendantsSlicer slicer = DescendantsSlicer.Create(this, level);

			UalConnection Params = this.DataSource.ParentConnection;
			// Opens a database with the provider, server, database, user settings and dimension
			// culture of the owning connection.
			IAnalyticDatabase analyticDatabase = (IAnalyticDatabase)DatabaseManager.GetDatabaseOld(Params.UalProviderName, Params.Server, Params.Database, Params.UserName, Params.Password, parentDimension.Culture);

			try
			{
				// The finally block closes the connection whether the query succeeds or throws.
				analyticDatabase.OpenConnection();
				Query q = slicer.GetQueryObject();

				IDbReader dataReader = analyticDatabase.ExecutePivotReader(q);
				using (UalDataReader reader = new UalDataReader(dataReader, q))
				{
					while (reader.Read())
					{
						// Each row carries the child in its first foreground position.
						IMember newChild = reader.ForegroundMembers[0];
						OnNewChild(newChild);
					}
				}
			}
			finally
			{
				analyticDatabase.CloseConnection();
			}


			// Only time dimensions whose members carry date-time values are sorted, by
			// TimeMemberComparer; other children keep the order the server returned.
			if (this.ParentDimension is ITimeDimension && (this.ParentDimension as ITimeDimension).HasDateTimeMembers)
			{
				ISorter sorter = new FastQuickSorter(new TimeMemberComparer(), new TimeMemberSwapper());
				sorter.Sort(children);
			}
		}

		void CreateMemberAttributeValuesFromServer(string attributeName)
		{
		}

		/// <summary>
		/// Unlike Children, this result is not cached: every call builds a new DescendantsSlicer
		/// and queries again.
		/// </summary>
		MemberReadOnlyCollection GetDescendantsFromServer(ILevel level)
		{
			if (level == null)
				throw new ArgumentNullException("level");

			DescendantsSlicer slicer = DescendantsSlicer.Create(this, level);
			return slicer.GetMembers().GetMemberCollection();
		}

		MemberReadOnlyCollection GetSubTreeFromServer()
		{
			SubTreeSlicer slicer = new SubTreeSlicer();
			// The sub-tree slicer takes this member as its "Start Member" parameter, so the result
			// is rooted here; nothing is cached.
			slicer.Parameters["Start Member"].Assign(new IAssignable[] { this });
			MemberSlicer memberSlicer = slicer.GetMembers();

			return memberSlicer.GetMemberCollection();
		}

		string CreateYearCaption()
		{
			return DateTimeInfo.Year.ToString();
		}

		string CreateQuarterCaption()
		{
			// For example year 2010 and quarter 3 give "2010 Q3".
			return DateTimeInfo.Year.ToString() + " Q" + DateTimeInfo.Quarter.ToString();
		}

		string CreateMonthCaption()
		{
			// Uses the data source's DateTimeFormat, so month 7 of 2010 gives "July, 2010" under
			// an English format.
			System.Globalization.DateTimeFormatInfo info = base.ParentDimension.ParentDataSource.DateTimeFormat;
			return info.GetMonthName(base.DateTimeInfo.Month) + ", " + base.DateTimeInfo.Year.ToString();
		}

		string CreateDayCaption()
		{
			return DateTimeInfo.AsDateTime.ToShortDateString();
		}

		string CreateHourCaption()
		{
			// Covers a whole hour: hour 14 yields a start of 14:00 and an end of 14:59, formatted
			// by the current culture's short time pattern after the day caption.
			DateTime startTime = new DateTime(DateTimeInfo.Year, DateTimeInfo.Month, DateTimeInfo.Day, DateTimeInfo.Hour, 0, 0);
			DateTime endTime = startTime.AddMinutes(59);

			return CreateDayCaption() + " " + startTime.ToShortTimeString() + "-" + endTime.ToShortTimeString();
		}

		string CreateMinuteCaption()
		{
			return CreateDayCaption() + " " + DateTimeInfo.AsDateTime.ToLongTimeString();
		}

		string CreateSecondCaption()
		{
			// Shows only the long time; unlike the minute caption it has no date part.
			return DateTimeInfo.AsDateTime.ToLongTimeString();
		}

		/// <summary>
		/// Trims and parses an integer; any text that does not parse gives -1.
		/// </summary>
		int GetYear(string s)
		{
			s = s.Trim();
			int y;

			if (!Int32.TryParse(s, out y))
				y = -1;

			return y;
		}

		/// <summary>
		/// Looks for a 'q' directly followed by a digit from 1 to 4, anywhere in the text: "2010
		/// Q3" becomes "2010 q3" and returns 3. Returns -1 if no such pair exists.
		/// </summary>
		int GetQuarter(string s)
		{
			s = s.Trim().ToLower();

			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == 'q' && i + 1 < s.Length)
				{
					char c = s[i + 1];

					if (c == '1')
						return 1;
					else if (c == '2')
						return 2;
					else if (c == '3')
						return 3;
					else if (c == '4')
						return 4;
				}
			}

			return -1;
		}

		/// <summary>
		/// Matches full month names of the dimension culture first, then abbreviated names, by
		/// substring; "july 2010" returns 7. With no match, or no culture, the leading digits are
		/// parsed: "07x" gives 7, while text starting with a non-digit gives -1.
		/// </summary>
		int GetMonth(string s)
		{
			s = s.Trim().ToLower();

			System.Globalization.CultureInfo cultureInfo = parentDimension.Culture;
			if (cultureInfo != null)
			{
				string[] monthNames = cultureInfo.DateTimeFormat.MonthNames;

				// The i < 12 bound skips the thirteenth entry that .NET month name arrays carry.
				for (int i = 0; i < monthNames.Length && i < 12; i++)
				{
					string monthName = monthNames[i].ToLower();

					if (!string.IsNullOrEmpty(monthName) && s.Contains(monthName))
						return i + 1;
				}

				string[] abbreviatedMonthNames = cultureInfo.DateTimeFormat.AbbreviatedMonthNames;
				for (int i = 0; i < abbreviatedMonthNames.Length && i < 12; i++)
				{
					string monthName = abbreviatedMonthNames[i].ToLower();

					if (s.Contains(monthName))
						return i + 1;
				}
			}

			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < s.Length; i++)
			{
				if (!char.IsDigit(s[i]))
					break;

				sb.Append(s[i]);
			}

			int m;
			if (!int.TryParse(sb.ToString(), out m))
				return -1;

			return m;
		}

		/// <summary>
		/// A plain integer is returned as it is; otherwise the text is parsed as a full date in the
		/// dimension culture and its day is used, and -1 is returned when both fail.
		/// </summary>
		int GetDay(string s)
		{
			s = s.Trim();
			int d;

			if (Int32.TryParse(s, out d))
				return d;

			s = s.ToLower();
			DateTime dt;
			if (DateTime.TryParse(s, parentDimension.Culture, System.Globalization.DateTimeStyles.None, out dt))
				return dt.Day;

			return -1;
		}

		/// <summary>
		/// Splits the unique name into its bracketed parts, reads year, quarter, month and day from
		/// the parts that belong to levels 1 through this member's level, and builds the first
		/// instant of that period. If this does not give a date, the caption is parsed instead, in
		/// the dimension culture.
		/// </summary>
		bool GetAsDateTime(out DateTime dateTime)
		{
			bool success = true;

			dateTime = DateTime.MinValue;

			if (name == null || name == string.Empty)
				success = false;

			if (ParentDimension.DimensionType != DimensionTypes.Time)
				success = false;

			List<string> components = new List<string>();

			int position = 0;

			while (!string.IsNullOrEmpty(name) && position < name.Length)
			{
				// A part may be preceded by a '.' separator and then an '&' marker; both are
				// skipped before the opening '['.
				if (name[position] == '.')
					position++;

				if (name[position] == '&')
					position++;

				StringBuilder currentComponent = new StringBuilder();

				if (name[position] != '[')
				{
					success = false;
					break;
				}
				else
				{
					position++;
				}
				// A doubled "]]" stands for a literal ']' inside a part: one ']' is appended and
				// both characters are consumed, so "[a]]b]" yields "a]b".
				while (name[position] != ']' || (position + 1 < name.Length && name[position + 1] == ']'))
				{
					currentComponent.Append(name[position]);
					if (name[position] == ']') position++;

					position++;
				}

				if (name[position] == ']')
					position++;
				else
				{
					success = false;
					break;
				}

				components.Add(currentComponent.ToString());
			}




			// The trailing parts of the name are mapped onto levels 1 up to this level, so there
			// must be more parts than this level's ordinal.
			if (this.ParentLevel.Ordinal >= components.Count)
			{
				success = false;
			}
			else
			{
				int year = -1;
				int quarter = -1;
				int month = -1;
				int day = -1;

				// Example: a month-level member with ordinal 3 and parts [Time, 2010, Q3, July]
				// reads parts 1, 2 and 3 as the levels with ordinals 1, 2 and 3, giving year 2010,
				// quarter 3 and month 7.
				for (long i = ParentLevel.Ordinal; i > 0; i--)
				{
					string component = components[components.Count - (int)i];

					ILevel level = ParentDimension.Levels[ParentLevel.Ordinal - i + 1];

					if (level.LevelType == LevelTypes.Time_Years)
						year = GetYear(component);
					else if (level.LevelType == LevelTypes.Time_Quarters)
						quarter = GetQuarter(component);
					else if (level.LevelType == LevelTypes.Time_Months)
						month = GetMonth(component);
					else if (level.LevelType == LevelTypes.Time_Days)
						day = GetDay(component);
				}

				switch (this.ParentLevel.LevelType)
				{
					case LevelTypes.Time_Years:
						if (year > 0)
						{
							dateTime = new DateTime(year, 1, 1);
							success = true;
						}
						else
							success = false;

						break;
					case LevelTypes.Time_Quarters:
						if (year > 0 && quarter > 0)
						{
							// Converts a quarter to its first month: quarter 3 gives 3 * 3 - 2 =
							// 7, so the result is July 1.
							dateTime = new DateTime(year, quarter * 3 - 2, 1);
							success = true;
						}
						else
							success = false;

						break;
					case LevelTypes.Time_Months:
						if (year > 0 && month > 0)
						{
							dateTime = new DateTime(year, month, 1);
							success = true;
						}
						else
							success = false;

						break;

					case LevelTypes.Time_Days:
						// A day needs year, month and day; a quarter part is not required.
						if (year > 0 && month > 0 && day > 0)
						{
							dateTime = new DateTime(year, month, day);
							success = true;
						}
						else
							success = false;

						break;

					default:
						success = false;

						break;
				}
			}

			// Fallback: whenever the structured parse fails, the caption alone decides the result
			// and the output value.
			if (!success)
				success = DateTime.TryParse(caption, this.ParentDimension.Culture, System.Globalization.DateTimeStyles.None, out dateTime);

			return success;
		}

		#region Constructors

		/// <summary>
		/// Builds a member from explicit names. For OLAP connections the date information is still
		/// derived later from the name, because getOlapDateTime is set to IsOlap here.
		/// </summary>
		internal Member(DataSource dataSource, Level parentLevel, string name, string uniqueName, string caption, bool hasChildren, bool addToCache)
		{
			if (dataSource == null)
				throw new ArgumentNullException("dataSource");

			if (uniqueName == null)
				throw new ArgumentNullException("name");

			if (parentLevel != null)
			{
				this.parentLevel = parentLevel;
				this.parentDimension = parentLevel.ParentDimension;
			}

			this.name = (name != null ? name : string.Empty);
			// Captions are trimmed, and null becomes an empty string; an empty caption lets the
			// Caption getter build a time caption later.
			this.caption = (caption != null ? caption.Trim() : string.Empty);
			this.dateTime = null;
			this.cf = uniqueName;
			this.hasChildren = hasChildren;
			hasDateTime = false;
			this.dataSource = dataSource;
			children = null;
			requestedAncestorLevel = null;
			getOlapDateTime = this.ParentDataSource.ParentConnection.IsOlap;
			ancestors = new Dictionary<string, string>();
			attributeValues = new Dictionary<string, List<object>>();

			if (parentLevel != null)
			{
				// For day-of-week and month levels, a numeric name is stored as the day of a
				// placeholder 1900 date: name "3" gives day 3, and a non-numeric name gives day 0.
				// Other members get day 1.
				if (parentLevel.LevelType == LevelTypes.Time_DaysOfWeek || parentLevel.LevelType == LevelTypes.Time_Months)
				{
					int dayOffsetNumber;
					if (!int.TryParse(name, out dayOffsetNumber))
						dayOffsetNumber = 0;

					this.dateTime = new MemberDateTime(1900, 1, 1, dayOffsetNumber, 0, 0, 0);
				}
				else
					this.dateTime = new MemberDateTime(1900, 1, 1, 1, 0, 0, 0);
			}
			else
				this.dateTime = new MemberDateTime(1900, 1, 1, 1, 0, 0, 0);

			// Once cached, later factory calls with the same unique name return this instance
			// rather than a new one.
			if (addToCache)
			{
				UalSession session = dataSource.ParentConnection.Session;
				session.Cache.Put(this);
			}

		}

		/// <summary>
		/// Builds a time member from known date parts. The unique name is derived from them through
		/// the data source, and date derivation is turned off because the date is already known.
		/// parentLevel must not be null, as it is dereferenced without a check.
		/// </summary>
		internal Member(DataSource dataSource, Level parentLevel, bool hasChildren, MemberDateTime dateTimeInfo, bool addToCache)
		{
			if (dataSource == null)
				throw new ArgumentNullException("dataSource");

			if (dateTimeInfo == null)
				throw new ArgumentNullException("dateTimeInfo");

			this.dataSource = dataSource;
			this.parentDimension = parentLevel.ParentDimension;
			this.cf = this.dataSource.CreateTimeMemberUniqueName(this.parentDimension, dateTimeInfo);
			this.name = string.Empty;
			this.caption = string.Empty;
			this.hasChildren = hasChildren;
			this.parentLevel = parentLevel;
			this.children = null;
			this.requestedAncestorLevel = null;
			this.getOlapDateTime = false;
			this.dateTime = dateTimeInfo;
			this.hasDateTime = true;
			this.ancestors = new Dictionary<string, string>();
			this.attributeValues = new Dictionary<string, List<object>>();


			if (addToCache)
			{
				UalSession session = dataSource.ParentConnection.Session;
				session.Cache.Put(this);
			}

		}

		#endregion

		#region Public Static Factory Methods

		/// <summary>
		/// Returns the cached member for this year if the session has one; otherwise creates it at
		/// the year level and adds it to the cache.
		/// </summary>
		public static IMember CreateYearMember(DataSource dataSource, ITimeDimension parentDimension, int year)
		{
			MemberDateTime dateTimeInfo = new MemberDateTime(year, -1, -1, -1, -1, -1, -1);

			string uniqueName = dataSource.CreateTimeMemberUniqueName(parentDimension, dateTimeInfo);
			IMember member;

			if (dataSource.ParentConnection.Session.Cache.HasMember(dataSource, uniqueName))
				member = dataSource.ParentConnection.Session.Cache.GetMember(dataSource, uniqueName);
			else
			{
				// Children are only reported for OLAP connections, and only when the dimension has
				// levels below the year level.
				bool hasChildren = dataSource.ParentConnection.IsOlap && parentDimension.YearLevel.Ordinal < ((IDimension)parentDimension).Levels.Count - 1;
				member = new Member(dataSource, (Level)parentDimension.YearLevel, hasChildren, dateTimeInfo, true);
			}

			return member;
		}

		public static IMember CreateQuarterMember(DataSource dataSource, ITimeDimension parentDimension, int year, int month)
		{
			// Maps a month to its quarter: months 1 to 3 give 1, and month 11 gives (11 - 1) / 3 +
			// 1 = 4.
			int quarter = (month - 1) / 3 + 1;

			MemberDateTime dateTimeInfo = new MemberDateTime(year, quarter, -1, -1, -1, -1, -1);

			string uniqueName = dataSource.CreateTimeMemberUniqueName(parentDimension, dateTimeInfo);
			IMember member;

			if (dataSource.ParentConnection.Session.Cache.HasMember(dataSource, uniqueName))
				member = dataSource.ParentConnection.Session.Cache.GetMember(dataSource, uniqueName);
			else
			{
				bool hasChildren = dataSource.ParentConnection.IsOlap && parentDimension.YearLevel.Ordinal < ((IDimension)parentDimension).Levels.Count - 1;
				member = new Member(dataSource, (Level)parentDimension.QuarterLevel, hasChildren, dateTimeInfo, true);
			}

			return member;
		}

		public static IMember CreateDayMember(ITimeDimension parentDimension, DateTime dtime)
		{
			// Takes the data source from the dimension's IQuery view and splits the DateTime into
			// year, month and day.
			return CreateDayMember(((IQuery)parentDimension).DataSource, parentDimension, dtime.Year, dtime.Month, dtime.Day);
		}

		public static IMember CreateDayMember(DataSource dataSource, ITimeDimension parentDimension, int year, int month, int day)
		{
			int quarter = (month - 1) / 3 + 1;

			MemberDateTime dateTimeInfo = new MemberDateTime(year, quarter, month, day, -1, -1, -1);

			string uniqueName = dataSource.CreateTimeMemberUniqueName(parentDimension, dateTimeInfo);
			IMember member;

			if (dataSource.ParentConnection.Session.Cache.HasMember(dataSource, uniqueName))
				member = dataSource.ParentConnection.Session.Cache.GetMember(dataSource, uniqueName);
			else
			{
				bool hasChildren = dataSource.ParentConnection.IsOlap && parentDimension.YearLevel.Ordinal < ((IDimension)parentDimension).Levels.Count - 1;
				member = new Member(dataSource, (Level)parentDimension.DayLevel, hasChildren, dateTimeInfo, true);
			}

			return member;
		}

		/// <summary>
		/// Builds date parts down to the dimension's last level only, dropping the finer parts:
		/// with a last level of days, 14:30 on a date keeps only year, quarter, month and day.
		/// Throws for a last level that is not a time level.
		/// </summary>
		public static IMember CreateDateTimeMember(DataSource dataSource, ITimeDimension parentDimension, DateTime dateTime)
		{
			int year = dateTime.Year;
			int month = dateTime.Month;
			int quarter = (month - 1) / 3 + 1;
			int day = dateTime.Day;
			int hour = dateTime.Hour;
			int minute = dateTime.Minute;
			int second = dateTime.Second;

			MemberDateTime dateTimeInfo;

			if (parentDimension.LastLevel.LevelType == LevelTypes.Time_Years)
				dateTimeInfo = new MemberDateTime(year, -1, -1, -1, -1, -1, -1);
			else if (parentDimension.LastLevel.LevelType == LevelTypes.Time_Quarters)
				dateTimeInfo = new MemberDateTime(year, quarter);
			else if (parentDimension.LastLevel.LevelType == LevelTypes.Time_Months)
				dateTimeInfo = new MemberDateTime(year, quarter, month, -1, -1, -1, -1);
			else if (parentDimension.LastLevel.LevelType == LevelTypes.Time_Days)
				dateTimeInfo = new MemberDateTime(year, quarter, month, day, -1, -1, -1);
			else if (parentDimension.LastLevel.LevelType == LevelTypes.Time_Hours)
				dateTimeInfo = new MemberDateTime(year, quarter, month, day, hour, -1, -1);
			else if (parentDimension.LastLevel.LevelType == LevelTypes.Time_Minutes)
				dateTimeInfo = new MemberDateTime(year, quarter, month, day, hour, minute, -1);
			else if (parentDimension.LastLevel.LevelType == LevelTypes.Time_Seconds)
				dateTimeInfo = new MemberDateTime(year, quarter, month, day, hour, minute, second);
			else
				throw new InvalidOperationException("Cannot determine level type.");

			string uniqueName = dataSource.CreateTimeMemberUniqueName(parentDimension, dateTimeInfo);
			IMember member;

			if (dataSource.ParentConnection.Session.Cache.HasMember(dataSource, uniqueName))
				member = dataSource.ParentConnection.Session.Cache.GetMember(dataSource, uniqueName);
			else
			{
				bool hasChildren = dataSource.ParentConnection.IsOlap && parentDimension.YearLevel.Ordinal < ((IDimension)parentDimension).Levels.Count - 1;
				member = new Member(dataSource, (Level)parentDimension.LastLevel, hasChildren, dateTimeInfo, true);
			}

			return member;
		}


		/// <summary>
		/// Returns a placeholder member with caption N\A on the dimension's last level. Its base
		/// name is one of two fixed values, chosen by whether the dimension is a time dimension
		/// with date-time members; the member is cached and has no children.
		/// </summary>
		public static IMember CreateNullMember(IDimension d)
		{
			string uniqueMemberNameBase = "A56A9FC261A143a48F6019F602ABF409";
			string memberCaption = "N\\A";

			if (d is ITimeDimension && ((ITimeDimension)d).HasDateTimeMembers)
				uniqueMemberNameBase = "B05AF705BB8D449bB44528D7B791A699";

			string uniqueName = d.ParentDataSource.CreateMemberUniqueName(d, d.LastLevel, uniqueMemberNameBase);

			if (d.ParentDataSource.ParentConnection.Session.Cache.HasMember(d.ParentDataSource, uniqueName))
				return d.ParentDataSource.ParentConnection.Session.Cache.GetMember(d.ParentDataSource, uniqueName);

			return new Member(d.ParentDataSource, (Level)d.LastLevel, uniqueMemberNameBase, uniqueName, memberCaption, false, true);
		}

		/// <summary>
		/// Cache-first like the time factories; a new member goes on the dimension's last level and
		/// is reported as having children only for OLAP connections whose dimension has more than
		/// one level.
		/// </summary>
		public static IMember CreateRegularMember(DataSource dataSource, IDimension parentDimension, string baseValue, string caption)
		{
			IMember member;

			string uniqueName = dataSource.CreateMemberUniqueName(parentDimension, parentDimension.LastLevel, baseValue);

			if (dataSource.ParentConnection.Session.Cache.HasMember(dataSource, uniqueName))
				member = dataSource.ParentConnection.Session.Cache.GetMember(dataSource, uniqueName);
			else
			{
				bool hasChildren = dataSource.ParentConnection.IsOlap && parentDimension.Levels.Count > 1;
				member = new Member(dataSource, (Level)parentDimension.LastLevel, baseValue, uniqueName, caption, hasChildren, true);
			}

			return member;
		}

		public static IMember CreateRegularMember(DataSource dataSource, IDimension parentDimension, string baseValue)
		{
			// Uses the base value as the caption as well.
			return CreateRegularMember(dataSource, parentDimension, baseValue, baseValue);
		}

		/// <summary>
		/// Always constructs a new instance with no children and does not add it to the session
		/// cache, so repeated calls return distinct objects.
		/// </summary>
		public static IMember CreateQuickRegularMemberQuickly(DataSource dataSource, IDimension parentDimension, string baseValue)
		{
			string uniqueName = dataSource.CreateMemberUniqueName(parentDimension, parentDimension.LastLevel, baseValue);

			return new Member(dataSource, (Level)parentDimension.LastLevel, baseValue, uniqueName, baseValue, false, false);
		}

		/// <summary>
		/// Same level-dependent date parts as CreateDateTimeMember, but the cache is neither read
		/// nor written, so each call returns a new instance.
		/// </summary>
		public static IMember CreateQuickDateTimeMember(DataSource dataSource, ITimeDimension parentDimension, DateTime dateTime)
		{
			int year = dateTime.Year;
			int month = dateTime.Month;
			int quarter = (month - 1) / 3 + 1;
			int day = dateTime.Day;
			int hour = dateTime.Hour;
			int minute = dateTime.Minute;
			int second = dateTime.Second;

			MemberDateTime dateTimeInfo;
			LevelTypes lastLevelType = parentDimension.LastLevel.LevelType;

			if (lastLevelType == LevelTypes.Time_Years)
				dateTimeInfo = new MemberDateTime(year, -1, -1, -1, -1, -1, -1);
			else if (lastLevelType == LevelTypes.Time_Quarters)
				dateTimeInfo = new MemberDateTime(year, quarter);
			else if (lastLevelType == LevelTypes.Time_Months)
				dateTimeInfo = new MemberDateTime(year, quarter, month, -1, -1, -1, -1);
			else if (lastLevelType == LevelTypes.Time_Days)
				dateTimeInfo = new MemberDateTime(year, quarter, month, day, -1, -1, -1);
			else if (lastLevelType == LevelTypes.Time_Hours)
				dateTimeInfo = new MemberDateTime(year, quarter, month, day, hour, -1, -1);
			else if (lastLevelType == LevelTypes.Time_Minutes)
				dateTimeInfo = new MemberDateTime(year, quarter, month, day, hour, minute, -1);
			else if (lastLevelType == LevelTypes.Time_Seconds)
				dateTimeInfo = new MemberDateTime(year, quarter, month, day, hour, minute, second);
			else
				throw new InvalidOperationException("Cannot determine level type.");

			dataSource.CreateTimeMemberUniqueName(parentDimension, dateTimeInfo);

			bool hasChildren = dataSource.ParentConnection.IsOlap && parentDimension.YearLevel.Ordinal < ((IDimension)parentDimension).Levels.Count - 1;
			return new Member(dataSource, (Level)parentDimension.LastLevel, hasChildren, dateTimeInfo, false);
		}

		/// <summary>
		/// Returns a new, uncached day member on every call.
		/// </summary>
		public static IMember CreateQuickDayMember(DataSource dataSource, ITimeDimension parentDimension, int year, int month, int day)
		{
			int quarter = (month - 1) / 3 + 1;

			MemberDateTime dateTimeInfo = new MemberDateTime(year, quarter, month, day, -1, -1, -1);
			dataSource.CreateTimeMemberUniqueName(parentDimension, dateTimeInfo);

			bool hasChildren = dataSource.ParentConnection.IsOlap && parentDimension.YearLevel.Ordinal < ((IDimension)parentDimension).Levels.Count - 1;
			return new Member(dataSource, (Level)parentDimension.DayLevel, hasChildren, dateTimeInfo, false);
		}

		/// <summary>
		/// Returns a new, uncached year member on every call.
		/// </summary>
		public static IMember CreateQuickYearMember(DataSource dataSource, ITimeDimension parentDimension, int year)
		{
			MemberDateTime dateTimeInfo = new MemberDateTime(year, -1, -1, -1, -1, -1, -1);
			dataSource.CreateTimeMemberUniqueName(parentDimension, dateTimeInfo);

			bool hasChildren = dataSource.ParentConnection.IsOlap && parentDimension.YearLevel.Ordinal < ((IDimension)parentDimension).Levels.Count - 1;
			return new Member(dataSource, (Level)parentDimension.YearLevel, hasChildren, dateTimeInfo, false);
		}


		#endregion

		#region Overrides

		/// <summary>
		/// Drops the cached children, ancestors and attribute values so the next reads go back to
		/// the server, and re-arms date derivation for OLAP connections.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			ancestors.Clear();
			attributeValues.Clear();

			children = null;
			this.getOlapDateTime = this.ParentDataSource.ParentConnection.IsOlap;
		}

		#endregion

		#region IMember Members

		public override MemberReadOnlyCollection Children
		{
			get
			{
				// Loads once; later reads return the same collection until Reset, or an
				// IQuery.GetValue call, replaces it.
				if (children == null)
					this.CreateChildrenFromServer();

				return children;
			}
		}

		public override IMember ParentMember
		{
			get
			{
				if (parentMember == null)
				{
					// A member on level 1 has no parent member and gets null without a server
					// call; on deeper levels the parent is requested only while none is stored.
					if (ParentLevel.Ordinal == 1)
						return null;
					else
						CreateParentMemberFromServer();
				}

				return parentMember;
			}
		}

		public override ILevel ParentLevel
		{
			get { return parentLevel; }
		}

		public override bool HasDateTimeInfo
		{
			get
			{
				// The first read of this property or of DateTimeInfo clears the flag and derives
				// the date once; later reads return the stored values.
				if (this.ParentDataSource.ParentConnection.IsOlap && this.getOlapDateTime)
				{
					this.getOlapDateTime = false;

					DateTime dt;
					this.hasDateTime = this.GetAsDateTime(out dt);

					if (this.ParentLevel.LevelType == LevelTypes.Time_Quarters)
					{
						int divident;
						// Converts a month to its quarter: month 4 gives (4 + 2) / 3 = 2.
						int quarter = Math.DivRem(dt.Month + 2, 3, out divident);
						dateTime = new MemberDateTime(dt.Year, quarter);
					}
					else
						this.dateTime = new MemberDateTime(dt.Year, -1, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
				}

				return hasDateTime;
			}
		}

		public override MemberDateTime DateTimeInfo
		{
			get
			{
				// Repeats the one-time derivation in HasDateTimeInfo, so the two properties give
				// the same values whichever is read first.
				if (this.ParentDataSource.ParentConnection.IsOlap && this.getOlapDateTime)
				{
					this.getOlapDateTime = false;

					DateTime dt;
					this.hasDateTime = this.GetAsDateTime(out dt);

					if (this.ParentLevel.LevelType == LevelTypes.Time_Quarters)
					{
						int divident;
						int quarter = Math.DivRem(dt.Month + 2, 3, out divident);
						dateTime = new MemberDateTime(dt.Year, quarter);
					}
					else
						this.dateTime = new MemberDateTime(dt.Year, -1, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
				}

				return dateTime;
			}
		}

		/// <summary>
		/// Gets or sets the caption.
		/// </summary>
		/// <value>The caption.</value>
		public override string Caption
		{
			get
			{
				// A caption is built only while it is empty and date information exists. The
				// result is stored, so it is built at most once.
				if (caption == string.Empty && ParentLevel != null && HasDateTimeInfo)
				{
					if (ParentLevel.LevelType == LevelTypes.Time_Years)
						caption = CreateYearCaption();
					else if (ParentLevel.LevelType == LevelTypes.Time_Quarters)
						caption = CreateQuarterCaption();
					else if (ParentLevel.LevelType == LevelTypes.Time_Months)
						caption = CreateMonthCaption();
					else if (ParentLevel.LevelType == LevelTypes.Time_Days)
						caption = CreateDayCaption();
					else if (ParentLevel.LevelType == LevelTypes.Time_Hours)
						caption = CreateHourCaption();
					else if (ParentLevel.LevelType == LevelTypes.Time_Minutes)
						caption = CreateMinuteCaption();
					else if (ParentLevel.LevelType == LevelTypes.Time_Seconds)
						caption = CreateSecondCaption();
					else
						caption = null;
				}

				return caption;
			}
			set
			{
				// Null assignments are ignored, so the setter cannot clear the caption.
				if (value != null)
					caption = value;
			}
		}

		/// <summary>
		/// Returns null for a level of another type, another data source, or a deeper level, and
		/// returns this member for its own level. Level 0 resolves to that level's first member;
		/// other levels go through the ancestors map, loading from the server on a miss.
		/// </summary>
		public override IMember GetAncestor(ILevel level)
		{
			if (level == null || !(level is Level))
				return null;

			if (ParentDimension.ParentDataSource != ((ILevelExpression)level).ParentDimension.ParentDataSource)
				return null;

			if (ParentLevel.Ordinal < level.Ordinal)
				return null;

			if (ParentLevel.Ordinal == level.Ordinal)
				return this;

			if (level.Ordinal == 0)
				return ((ILevelExpression)level).ParentDimension.Levels[0].Members[0];

			string key;

			if (ancestors.ContainsKey(level.UniqueName))
				key = ancestors[level.UniqueName];
			else
			{
				this.CreateAncestorFromServer((Level)level);
				// If the server call does not report an ancestor for this level, the Dictionary
				// indexer throws KeyNotFoundException.
				key = ancestors[level.UniqueName];
			}

			UalSession session = ParentDataSource.ParentConnection.Session;
			// The ancestor is looked up in the session cache by its stored unique name.
			return session.Cache.GetMember(ParentDataSource, key);
		}

		public override MemberReadOnlyCollection GetDescendants(ILevel level)
		{
			return this.GetDescendantsFromServer(level);
		}

		public override MemberReadOnlyCollection GetSubTree()
		{
			return this.GetSubTreeFromServer();
		}

		/// <summary>
		/// A null name gives a new empty list. A known name returns the stored list itself, so
		/// changes made by the caller change the stored values.
		/// </summary>
		public override List<object> GetMemberAttributeAllValues(string attributeName)
		{
			if (attributeName == null)
				return new List<object>();

			if (this.attributeValues.ContainsKey(attributeName))
				return this.attributeValues[attributeName];

			// The server is asked once on a miss; if the name is still unknown afterwards, a new
			// empty list is returned and nothing is stored.
			this.CreateMemberAttributeValuesFromServer(attributeName);

			if (this.attributeValues.ContainsKey(attributeName))
				return this.attributeValues[attributeName];

			return new List<object>();
		}

		#endregion

		#region IAssignable Members

		/// <summary>
		/// Returns this same instance, so every "clone" shares all state with the original.
		/// </summary>
		public virtual IAssignable DeepClone()
		{
			return this;
		}

		public virtual IAssignable DeepClone(bool keepID)
		{
			return this;
		}

		#endregion

		#region ISerializable Members

		public virtual string Serialize(SerializationContext context, SerializationType type)
		{
			// Both overloads pass the work to MemberWriter: this one returns the text, and the
			// other writes into the given XmlTextWriter.
			MemberWriter mw = new MemberWriter();
			string result = mw.Write(this, context, type);

			return result;
		}

		public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
		{
			MemberWriter mw = new MemberWriter();
			mw.Write(this, xtw, context, type);
		}

		#endregion

		#region IMemberInfo Members

		string IMemberInfo.Name
		{
			get { return Name; }
		}

		ILevelInfo IMemberInfo.ParentLevel
		{
			// Returns null if the level does not implement ILevelInfo.
			get { return ParentLevel as ILevelInfo; }
		}

		IDateTimeInfo IMemberInfo.DateTimeInfo
		{
			get { return DateTimeInfo; }
		}

		#endregion

		#region IQuery Members

		DataSource IQuery.DataSource
		{
			get { return this.ParentDataSource; }
		}

		/// <summary>
		/// Builds the same next-level descendants query that CreateChildrenFromServer runs, with
		/// the slicer on rows and this member's Scope slicers added.
		/// </summary>
		public Query GetQueryObject()
		{
			Query query = new Query(ParentDimension.ParentDataSource);
			QuerySection section = new QuerySection();

			ILevel level = ParentDimension.Levels[this.ParentLevel.Ordinal + 1];
			DescendantsSlicer slicer = DescendantsSlicer.Create(this, level);

			section.Slicers.Add(slicer);

			query.Rows.Add(section);
			query.Scope.AddRange(this.Scope);

			return query;
		}

		public string GetNativeQueryString()
		{
			return this.GetNativeQueryString(true);
		}

		public string GetNativeQueryString(bool withTimeLevelCols)
		{
			return this.GetQueryObject().GetNativeQueryString(withTimeLevelCols);
		}

		public SlicerCollection Scope
		{
			get
			{
				if (scope == null)
				{
					// Double-checked creation: the second null test under the data source's lock
					// keeps concurrent first reads from creating two collections.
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

		object IQuery.GetValue(IDataRowReader dataReader)
		{
			// Running this member's query through either reader replaces the cached children, so
			// Children returns the query result afterwards.
			this.children = new MemberReadOnlyCollection();

			while (dataReader.MoveNext())
			{
				// Each row's first tuple entry is taken as a child.
				this.children.Add(dataReader.AsTuple[0]);
			}

			if (base.ParentDimension is ITimeDimension && (base.ParentDimension as ITimeDimension).HasDateTimeMembers)
			{
				ISorter sorter = new FastQuickSorter(new TimeMemberComparer(), new TimeMemberSwapper());
				sorter.Sort(this.children);
			}

			return this.children;
		}

		object IQuery.GetValue(UalDataReader dataReader)
		{
			// Same as the other reader overload, except the child comes from the first foreground
			// member of each row.
			this.children = new MemberReadOnlyCollection();

			while (dataReader.Read())
			{
				this.children.Add(dataReader.ForegroundMembers[0]);
			}

			if (base.ParentDimension is ITimeDimension && (base.ParentDimension as ITimeDimension).HasDateTimeMembers)
			{
				ISorter sorter = new FastQuickSorter(new TimeMemberComparer(), new TimeMemberSwapper());
				sorter.Sort(this.children);
			}

			return this.children;
		}

		QueryManifest IQuery.GetManifest()
		{
			return new QueryManifest(this);
		}

		#endregion

		#region IExpressable Implementation

		public virtual string ToFlatExpression()
		{
			// Both expression forms are the UniqueID alone.
			return UniqueID;
		}

		public virtual string ToExpression()
		{
			return UniqueID;
		}
		#endregion
	}
}
