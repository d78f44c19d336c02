using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Metadata;

namespace Prism.Libraries.QuestionComposition.Data.Time {
	// <summary>
	/// There is a many to one relationship between XmlaTimeDimension and XmlaTimeLevel. 
	/// A XmlaTimeDimension can consist of zero or more XmlaTimeLevels. 
	/// Normally, a XmlaTimeDimension will consist of the following levels: 
	/// Year (never missing), quarters (can be missing.  It is possible to have a year level followed by a month level), months, days (can be missing).  
	/// The MONTH level is also optional at the bottom of the level hierarchy - such a hierarchy
	/// may be in the form of Year->Quarter->Month or Year->Month.  
	/// </summary>
	public class CalendarTimeDimension : Dimension, ITimeDimension, IUalExpression, IQuery {
		#region Private Members
		

		/// <summary>
		/// Built lazily on first read of Years and never cleared, not even by Reset, so it keeps
		/// the members of the year level found at that time.
		/// </summary>
		private YearReadOnlyDictionary years = null;
		object[] arguments = new object[2];
		/// <summary>
		/// -2 means the level has not been looked up yet and -1 means it was looked up and is
		/// absent. Reset puts every index back to -2 so the next read searches Levels again.
		/// </summary>
		private int yearLevelIndex = -2;
		private int quarterLevelIndex = -2;
		private int monthLevelIndex = -2;
		private int weekLevelIndex = -2;
		private int dayLevelIndex = -2;
		private int hourLevelIndex = -2;
		private int minuteLevelIndex = -2;
		private int firstYear = -2;

		// Members used for the internal UalClient to query a measured value.

		ISlicer slicer = null;
		MeasuredValue measuredValue = null;
		SlicerCollection scope = null;

		
		/// <summary>
		/// Builds one row section for the slicer, then when a measured value is given, one section
		/// for the series member in parameter 0 and one section per entry of parameter 1. The
		/// shared Scope slicers are copied onto the query.
		/// </summary>
		private Query GetQuery(ISlicer slicer, MeasuredValue measuredValue) {

			// An invalid slicer throws before any query is built. A null measured value is allowed
			// and gives a query with only the slicer row.
			if (!slicer.IsValid)
				throw new InvalidOperationException("Cannot perform this operation on an invalid Slicer.");

			if (measuredValue != null && !measuredValue.IsValid)
				throw new InvalidOperationException("Cannot perform this operation on an invalid Measured Value.");

			Query query = new Query(this.ParentDataSource);

			QuerySection auxSection = new QuerySection();
			auxSection.Slicers.Add(slicer);
			query.Rows.Add(auxSection);

			query.Scope.AddRange(Scope);

			MemberSlicer auxMemberSlicer = null;

			if (measuredValue != null) {

				// Check the Y axis - this is NOT used to decide against which level it can be aggregated,
				// and is in fact used to separate against the different series.

				if (measuredValue.Parameters[0].IsAssigned) {

					auxMemberSlicer = 
						MemberSlicer.CreateFromMember(measuredValue.Parameters[0].Value.AsIAssignable as IMember);

					auxSection = new QuerySection();
					auxSection.Slicers.Add(auxMemberSlicer);

					query.Rows.Add(auxSection);
				}

				if (measuredValue.Parameters[1].IsAssigned) {

					AssignableReadOnlyDictionary slicers = 
						measuredValue.Parameters[1].Value.AsReadOnlyDictionary;

					for (int i = 0; i < slicers.Count; i++) {

						auxMemberSlicer = new MemberSlicer();

						// Member expressions are appended as they are. A MemberSlicer holding
						// exactly one value passes that value through, and anything else is
						// reduced with Aggregate, so each entry adds exactly one value to its row.
						if (slicers[i] is IMemberExpression) {
							auxMemberSlicer.Parameters[0].Value.Append(slicers[i] as IMemberExpression);
						} else {

							bool success = false;

							if (slicers[i] is MemberSlicer) {
                                    
								MemberSlicer slicer1 = slicers[i] as MemberSlicer;

								if (slicer1.Parameters[0].Value.Count == 1) {

									auxMemberSlicer.Parameters[0].Value.Append(
										slicer1.Parameters[0].Value.AsIAssignable);

									success = true;
								}
							} 

							if (!success)
								auxMemberSlicer.Parameters[0].Value.Append((slicers[i] as ISlicer).Aggregate());
						}

						auxSection = new QuerySection();
						auxSection.Slicers.Add(auxMemberSlicer);

						query.Rows.Add(auxSection);
					}
				}
			}

			return query;
		}
		#endregion

		internal CalendarTimeDimension(DataSource dataSource, MetaDataDimension metadata,
			bool addToCache) : base(dataSource, metadata, addToCache) {
		}

		internal CalendarTimeDimension(DataSource dataSource, LevelReadOnlyCollection levels, 
			string uniqueName, MetaDataDimension metadata) : 
			base(dataSource, levels, uniqueName, metadata) {
		}

		/// <summary>
		/// A negative argument means that part is not given, and the deepest part given picks the
		/// level. For example (2005, 3, -1) searches the month level and (2005, -1, -1) searches
		/// the year level. Returns null when a needed level is missing or a day is given without a
		/// month.
		/// </summary>
		public IMember FindDateTimeMember(int year, int month, int day) {

			if (year < 0)
				return null;

			// A day with no month cannot name a member, so it is rejected rather than searched on
			// the year level.
			if (month < 0 && day > -1)
				return null;

			if (YearLevel == null)
				return null;

			if (month > -1 && MonthLevel == null)
				return null;

			if (day > -1 && DayLevel == null)
				return null;

			ILevel level;

			if (day >= 0) 
				level = DayLevel;
			else if (month >= 0) 
				level = MonthLevel;
			else 
				level = YearLevel;

			// The virtual member only carries the date parts to match on. The real member comes
			// from the descendants of the chosen level that the query keeps.
			VirtualMember virtualMember = new VirtualMember(level, year, month, day, -1, -1, -1);

			Query query = new Query(level.ParentDimension.ParentDataSource);

			DescendantsSlicer slicer = new DescendantsSlicer();
			slicer.Parameters["Levels"].Assign(new IAssignable[] { level });

			QuerySection auxSection = new QuerySection();
			auxSection.Slicers.Add(slicer);

			SlicerCollection auxSlicers = new SlicerCollection();
			auxSlicers.Add(MemberSlicer.CreateFromMember(virtualMember));

			MemberSlicer memberSlicer = slicer.GetMembers(auxSlicers);

			if (memberSlicer.Parameters["Members Of The Same Dimension"].IsAssigned)
				return (IMember) memberSlicer.Parameters["Members Of The Same Dimension"].Value.AsIAssignable;
			else 
				return null;
		}

		/// <summary>
		/// Attempts to find and return a member in the Months level that matches the arguments provided. 
		/// </summary>
		public IMember FindDateTimeMember(int year, int month) {
			return this.FindDateTimeMember(year, month, -1);
		}

		/// <summary>
		/// Both ends become day-level virtual members, and the range slicer returns the real day
		/// members between them, in the order it lists them. Throws when the dimension has no day
		/// level.
		/// </summary>
		public IMember[] GetDaysBetween(DateTime day1, DateTime day2) {

			if (!HasDateTimeMembers)
				throw new InvalidOperationException("Cannot perform this operation when HasDateTimeMembers is false.");

			if (DayLevel == null)
				throw new InvalidOperationException("Dimension does not have a Days level.");

			if (day1.Day < 1)
				throw new ArgumentException("Argument 'day1' does not represent a day.");

			if (day2.Day < 1)
				throw new ArgumentException("Argument 'day2' does not represent a day.");

			VirtualMember member1 = new VirtualMember(this.DayLevel, day1.Year, day1.Month, day1.Day, -1, -1, -1);
			VirtualMember member2 = new VirtualMember(this.DayLevel, day2.Year, day2.Month, day2.Day, -1, -1, -1);

			Prism.Libraries.QuestionComposition.Data.Slicers.Functions.RangeSlicer slicer = 
				new Prism.Libraries.QuestionComposition.Data.Slicers.Functions.RangeSlicer();

			slicer.Parameters["Start Member"].Assign(new IAssignable[] { member1 } ); 
			slicer.Parameters["End Member"].Assign(new IAssignable[] { member2 } );

			MemberSlicer auxMemberSlicer = slicer.GetMembers();

			AssignableReadOnlyDictionary auxDictionary = 
				auxMemberSlicer.Parameters["Members Of The Same Dimension"].Value.AsReadOnlyDictionary;

			IMember[] members = new IMember[auxDictionary.Count];

			for (int i = 0; i < auxDictionary.Count; i++) {
				members[i] = (IMember) auxDictionary[i]; 
			}

			return members;
		}

		public override void Reset() {

			base.Reset();

			yearLevelIndex = -2;
			quarterLevelIndex = -2;
			monthLevelIndex = -2;
			dayLevelIndex = -2;
			hourLevelIndex = -2;
			minuteLevelIndex = -2;
			weekLevelIndex = -2;
		}

		/// <summary>
		/// Gets the TimeValueCollection sliced by a slicer on the CalendarTimeDimension.
		/// </summary>
		public TimeValueCollection GetValues(ISlicer slicer, MeasuredValue measuredValue) {

			Query auxQuery = GetQuery(slicer, measuredValue);

			UalCommand command = auxQuery.DataSource.ParentConnection.CreateCommand();

			UalDataReader reader = command.ExecuteReader(auxQuery);

			TimeValueCollection collection = new TimeValueCollection();

			// Rows whose value does not parse as a number, or whose member has no date
			// information, are skipped rather than added.
			while (reader.Read()) {

				double auxDouble;

				if (reader.Value != null && double.TryParse(reader.Value.ToString(),
					NumberStyles.Any,
					null,
					out auxDouble)) {

					IMember member = reader.ForegroundMembers[0];

					if (member.HasDateTimeInfo) {

						// Only day-precision members can become a date. A month or year member,
						// whose day is -1, throws here instead of being skipped.
						if (member.DateTimeInfo.Day == -1 || member.DateTimeInfo.Month == -1 ||
							member.DateTimeInfo.Year == -1) {

							throw new InvalidOperationException("Member does not have valid DateTime information.");
						}

						DateTime date = new DateTime(member.DateTimeInfo.Year,
							member.DateTimeInfo.Month, member.DateTimeInfo.Day);

						collection.Add(new TimeValue(date, auxDouble));
					}
				}
			}

			reader.Close();

			return collection;
		}

		/// <summary>
		/// Gets a value from TimeLevelType that corresponds to a ILevel that was assigned 
		/// to a dimesion that is a call.
		/// </summary>
		public TimeLevelType GetLevelType(ILevel level) {

			if (level == null)
				throw new ArgumentNullException("level");

			// Checked in this order, so a level that more than one lookup returns is reported as
			// the first type that matches.
			if (level == this.YearLevel) {
				return TimeLevelType.Years;
			}else if (level == this.MonthLevel) {
				return TimeLevelType.Months;
			} else if (level == this.DayLevel) {
				return TimeLevelType.Days;
			} else if (level == this.WeekLevel) {
				return TimeLevelType.Weeks;
			} else if (level == this.HourLevel) {
				return TimeLevelType.Hours;
			} else if (level == this.MinuteLevel) {
				return TimeLevelType.Minutes;
			} else if (level == this.SecondLevel) {
				return TimeLevelType.Seconds;
			} else if (level == this.QuarterLevel) {
				return TimeLevelType.Quarters;
			} else {
				return TimeLevelType.Unknown;
			}
		}

		/// <summary>
		/// gets an instance of ILevel from a specified TimeLevelType,
		/// will return null if there is no ILevel assigned to the specified TimeLevelType
		/// </summary>
		public ILevel GetLevelByType(TimeLevelType levelType) {

			switch (levelType) {

				case TimeLevelType.Days:
					return this.DayLevel;
				case TimeLevelType.Hours:
					return this.HourLevel;
				case TimeLevelType.Minutes:
					return this.MinuteLevel;
				case TimeLevelType.Months:
					return this.MonthLevel;
				case TimeLevelType.Quarters:
					return this.QuarterLevel;
				case TimeLevelType.Seconds:
					return this.SecondLevel;
				case TimeLevelType.Weeks:
					return this.WeekLevel;
				case TimeLevelType.Years:
					return this.YearLevel;
				default:
					return null;
			}
		}

		/// <summary>
		/// Gets or sets the first year: the absolute year of the first fiscal year.
		/// </summary>
		public int FirstYear{

			get {
				return this.firstYear;
			}

			set {
				this.firstYear = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of the first calendar month in the first fiscal year. 
		/// For instance, 7 for a custom fiscal year that begins in July. 
		/// </summary>
		public int FirstFiscalMonth {
			get {
				return this.Metadata.FirstFiscalMonth;
			}
			// Setting this always throws. The value can only come from the metadata.
			set {
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// TimeLevel that contains the Year data map.  
		/// </summary>
		public ILevel YearLevel {
			get {

				if (this.yearLevelIndex == -2) {

					this.yearLevelIndex = -1;

					// The search starts at 1, so Levels[0] is never taken as a time level. It
					// takes the first level tagged as years, or an untagged level whose caption
					// begins with "year" whichever comes first.
					for (int i = 1; i < this.Levels.Count; i++) {

						ILevel timeLevel = this.Levels[i];

						// Search for the LevelType Tag First.

						if (timeLevel.LevelType == LevelTypes.Time_Years) {
							this.yearLevelIndex = i;
							break;
						} else if (timeLevel.LevelType == LevelTypes.Time_Undetermined
							&& timeLevel.Caption.Length > 3 && timeLevel.Caption.ToLower().Substring(0,4) == "year" ) {

							this.yearLevelIndex = i;
							break;
						}
					}
				}

				if (this.yearLevelIndex == -1) {
					return null;
				} else {
					return this.Levels[this.yearLevelIndex];
				}
			}
		}

		/// <summary>
		/// Reference to the internal TimeLevel that contains the Quarters data map.
		/// </summary>
		public ILevel QuarterLevel {
			get {

				if (this.quarterLevelIndex == -2) {
					this.quarterLevelIndex = -1;

					for (int i = 1; i < this.Levels.Count; i++) {

						ILevel timeLevel = this.Levels[i];

						// Search for the LevelType Tag First.

						if (timeLevel.LevelType == LevelTypes.Time_Quarters) {
							this.quarterLevelIndex = i;
							break;
						} 
					}
				}

				if (this.quarterLevelIndex == -1) {
					return null;
				} else {
					return this.Levels[this.quarterLevelIndex];
				}
			}
		}
		/// <summary>
		/// Reference to the internal TimeLevel that contains the Months data map. 
		/// </summary>
		public ILevel MonthLevel {
			get {
				if (this.monthLevelIndex == -2) {

					this.monthLevelIndex = -1;

					for (int i = 1; i < this.Levels.Count; i++) {

						ILevel timeLevel = this.Levels[i];

						// Search for the LevelType Tag First.

						if (timeLevel.LevelType == LevelTypes.Time_Months) {
							this.monthLevelIndex = i;
							break;
						} else if (timeLevel.LevelType == LevelTypes.Time_Undetermined
							&& timeLevel.Caption.Length > 4 && timeLevel.Caption.ToLower().Substring(0,5) == "month") {

							this.monthLevelIndex = i;
							break;
						}
					}
				}

				if (this.monthLevelIndex == -1) {
					return null;
				} else {
					return this.Levels[this.monthLevelIndex];
				}
			}
		}

		public ILevel WeekLevel{
			get {
				if (this.weekLevelIndex == -2) {

					this.weekLevelIndex = -1;

					for (int i = 1; i < this.Levels.Count; i++) {

						ILevel timeLevel = this.Levels[i];

						// Search for the LevelType Tag First.

						if (timeLevel.LevelType == LevelTypes.Time_Weeks) {
							this.weekLevelIndex = i;
							break;
						} else if (timeLevel.LevelType == LevelTypes.Time_Undetermined
							&& timeLevel.Caption.Length > 3 && timeLevel.Caption.ToLower().Substring(0,4) == "week") {

							this.weekLevelIndex = i;
							break;
						}
					}
				}

				if (this.weekLevelIndex == -1) {
					return null;
				} else {
					return this.Levels[this.weekLevelIndex];
				}
			}
		}

		/// <summary>
		/// Returns the TimeLevel that contains the days data map, if the days level is present in the 
		/// XmlaTimeDimension.  
		/// </summary>
		public ILevel DayLevel {
			get {
				if (this.dayLevelIndex == -2) {

					this.dayLevelIndex = -1;

					for (int i = 1; i < this.Levels.Count; i++) {

						ILevel timeLevel = this.Levels[i];

						// Search for the LevelType Tag First.

						if (timeLevel.LevelType == LevelTypes.Time_Days) {
							this.dayLevelIndex = i;
							break;
						}
					}

					// Only when no level is tagged as days does this second pass match by caption.
					// Unlike the other levels, any level type qualifies here, not just untagged
					// ones.
					if (this.dayLevelIndex == -1) {
						for (int i = 1; i < this.Levels.Count; i++) {

							ILevel timeLevel = this.Levels[i];

							if (timeLevel.Caption.Length > 2 && timeLevel.Caption.ToLower().Substring(0,3) == "day") {
								this.dayLevelIndex = i;
								break;
							}
						}
					}
				}

				if (this.dayLevelIndex == -1) {
					return null;
				} else {
					return this.Levels[this.dayLevelIndex];
				}
			}
		}

		public ILevel HourLevel {
			get {
				if (this.hourLevelIndex == -2) {

					this.hourLevelIndex = -1;

					for (int i = 1; i < this.Levels.Count; i++) {

						ILevel timeLevel = this.Levels[i];

						// Search for the LevelType Tag First.

						if (timeLevel.LevelType == LevelTypes.Time_Hours) {
							this.hourLevelIndex = i;
							break;
						}
					}
				}

				if (this.hourLevelIndex == -1) {
					return null;
				} else {
					return this.Levels[this.hourLevelIndex];
				}
			}
		}

		public ILevel MinuteLevel {
			get {
				if (this.minuteLevelIndex == -2) {

					this.minuteLevelIndex = -1;

					for (int i = 1; i < this.Levels.Count; i++) {

						ILevel timeLevel = this.Levels[i];

						// Search for the LevelType Tag First.

						if (timeLevel.LevelType == LevelTypes.Time_Minutes) {
							this.minuteLevelIndex = i;
							break;
						}
					}
				}

				if (this.minuteLevelIndex == -1) {
					return null;
				} else {
					return this.Levels[this.minuteLevelIndex];
				}
			}
		}

		public ILevel SecondLevel {
			get {
				return null;
			}
		}

		/// <summary>
		/// Gets a YearReadOnlyDictionary from the YearsLevel.
		/// </summary>
		public YearReadOnlyDictionary Years {
			get {

				// Only year members with date information are added. A dimension with no year
				// level caches the shared empty dictionary.
				if (this.years == null) {

					ILevel yearLevel = this.YearLevel;

					if (yearLevel != null) {

						this.years = new YearReadOnlyDictionary(yearLevel);
						MemberReadOnlyCollection members = yearLevel.Members;

						for (int i = 0; i < members.Count; i++) {
							IMember member = members[i];

							if (member.HasDateTimeInfo) {
								this.years.Add(new Year(member));
							}
						}
					} else {
						this.years = YearReadOnlyDictionary.Empty;
					}
				}

				return years;
			}
		}
		#region IQuery Members

		/// <summary>
		/// Gets or sets the ISlicer to use for Querying.
		/// </summary>
		public ISlicer Slicer {
			get {
				return this.slicer;
			}
			set {
				this.slicer = value;
			}
		}

		/// <summary>
		/// Gets or sets the MeasuredValue to use for Querying.
		/// </summary>
		public MeasuredValue MeasuredValue {
			get {
				return this.measuredValue;
			}
			set {
				this.measuredValue = value;
			}
		}
		#endregion

		/// <summary>
		/// True for Year/Month/Day in any order, or when the last level is the month, year or
		/// quarter level and a year level exists.
		/// </summary>
		public bool HasDateTimeMembers {
			get {
				if (this.DayLevel != null && this.MonthLevel != null && this.YearLevel != null)
					return true;

				if (this.MonthLevel != null && this.YearLevel != null && this.LastLevel == this.MonthLevel)
					return true;

				if (this.YearLevel != null && this.LastLevel == this.YearLevel)
					return true;

				// Reading this also looks up the quarter level. It is true only when a quarter
				// level exists and is the last level, because LastLevel is compared with it.
				if (this.YearLevel != null && this.LastLevel == this.QuarterLevel)
					return true;

				return false;
			}
		}

		#region ISerializable Members

		public override string Serialize(SerializationContext context, SerializationType type) {

			CalendarTimeDimensionWriter writer = new CalendarTimeDimensionWriter();
			return writer.Write(this, context, type);
		}

		public override void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type) {

			CalendarTimeDimensionWriter writer = new CalendarTimeDimensionWriter();
			writer.Write(this, xtw, context, type);
		}

		#endregion

		#region IQuery Members

		DataSource IQuery.DataSource {
			get {
				return this.ParentDataSource;
			}
		}

		public SlicerCollection Scope {
			get {
				// The null check is repeated inside the lock so two threads that both saw null
				// create only one collection.
				if (this.scope == null) {
					lock (dataSource.SyncRoot) {
						if (this.scope == null) {
							this.scope = new SlicerCollection();
						}
					}
				}

				return this.scope;
			}
		}

		public Query GetQueryObject() {

			// Both properties must be set first. GetQuery itself would accept a null measured
			// value.
			if (this.slicer == null) {
				throw new InvalidOperationException("You must set the Slicer property.");
			}
			
			if (this.measuredValue == null) {
				throw new InvalidOperationException("You must set the MeasuredValue property.");
			}

			Query query = GetQuery(this.slicer, this.measuredValue);

			return query;
		}
		
		public string GetNativeQueryString() {
			return GetNativeQueryString(true);
		}

		public string GetNativeQueryString(bool withTimeLevelCols) {
			return this.GetQueryObject().GetNativeQueryString(withTimeLevelCols);
		}        
		
		/// <summary>
		/// From the current rows of a ual rows this methods gets those data values that execute on 
		/// this CalendarDimension.
		/// </summary>
		object IQuery.GetValue(Prism.Libraries.QuestionComposition.Databases.IDataRowReader dataReader) {
			TimeValueCollection tc = new TimeValueCollection();

			// Unlike GetValues, a value that does not parse still adds an entry with NaN, so every
			// dated row appears. Null and DBNull values are skipped.
			while (dataReader.MoveNext()) {

				if (dataReader.Value != null && dataReader.Value != DBNull.Value) {
					double auxDouble;

					IMember member = dataReader.AsTuple[0];

					if (member.HasDateTimeInfo) {

						if (member.DateTimeInfo.Day == -1 || member.DateTimeInfo.Month == -1 ||
							member.DateTimeInfo.Year == -1) {

							throw new InvalidOperationException("Member does not have valid DateTime information.");
						}

						DateTime date = new DateTime(member.DateTimeInfo.Year,
							member.DateTimeInfo.Month, member.DateTimeInfo.Day);

						if (double.TryParse(dataReader.Value.ToString(), NumberStyles.Any,
							null, out auxDouble)) {
							tc.Add(new TimeValue(date, auxDouble));
						}
						else {
							tc.Add(new TimeValue(date, double.NaN));
						}
					}
				}
			}

			return tc;
		}
		
		/// <summary>
		/// see IQuery.GetValue(UalDataReader dataReader)
		/// </summary>
		object IQuery.GetValue(UalDataReader dataReader) {
			TimeValueCollection tc = new TimeValueCollection();

			while (dataReader.Read()) {

				if (dataReader.Value != null && dataReader.Value != DBNull.Value) {
					double auxDouble;

					IMember member = dataReader.ForegroundMembers[0];

					if (member.HasDateTimeInfo) {

						if (member.DateTimeInfo.Day == -1 || member.DateTimeInfo.Month == -1 ||
							member.DateTimeInfo.Year == -1) {

							throw new InvalidOperationException("Member does not have valid DateTime information.");
						}

						DateTime date = new DateTime(member.DateTimeInfo.Year,
							member.DateTimeInfo.Month, member.DateTimeInfo.Day);

						if (double.TryParse(dataReader.Value.ToString(), NumberStyles.Any,
							null, out auxDouble)) {
							tc.Add(new TimeValue(date, auxDouble));
						}
						else {
							tc.Add(new TimeValue(date, double.NaN));
						}
					}
				}
			}

			return tc;
		}

		QueryManifest IQuery.GetManifest() {
			return new QueryManifest(this);
		}
		#endregion
	}
}
