/*
 * Represents one year of a time dimension, backed by the member at the year level. On first access
 * Months builds the year's months from the member's descendants and caches them. Day-level members
 * are grouped under a Month created from their month number, and month-level members then add any
 * months that had no days.
 */
using System;

using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace Prism.Libraries.QuestionComposition.Data.Time
{
    public class Year
    {
        private IMember member;
        private int year;
        private string key;
        /// <summary>
        /// Stays null until Months is first read. After that the built dictionary is reused, so
        /// later changes to the dimension are not picked up.
        /// </summary>
        private MonthReadOnlyDictionary months = null;
        
        internal Year(IMember member)
        {
            this.year = member.DateTimeInfo.Year;
            // The key is the year number as text, e.g. year 2010 gives "2010".
            this.key = year.ToString();
            this.months = null;
            this.member = member;
        }

        public int YearVal
        {
            get { return year; }
        }

        public MonthReadOnlyDictionary Months
        {
            get 
            {
                if (months == null)
                {
                    months = new MonthReadOnlyDictionary();

                    ITimeDimension td = (ITimeDimension)member.ParentDimension;

                    if (td.DayLevel != null)
                    {

                        // Only descendants that sit on the day level and carry date info are used;
                        // each becomes a Day in its month.
                        MemberReadOnlyCollection ms = member.GetDescendants(td.DayLevel);
                        for (int i = 0; i < ms.Count; i++)
                        {
                            IMember m = ms[i];
                            if (m.ParentLevel == td.DayLevel && m.HasDateTimeInfo == true)
                            {

                                MemberDateTime dateTimeInfo = m.DateTimeInfo;
                                int year = dateTimeInfo.Year;
                                int month = dateTimeInfo.Month;
                                int day = dateTimeInfo.Day;

                                DayReadOnlyDictionary days = null;

                                // Months are looked up by the month number as text without
                                // padding, e.g. March is "3". The Month is created on the first
                                // day found for it.
                                string monthKey = month.ToString();
                                if (months.Contains(monthKey))
                                {
                                    days = months[monthKey].Days;
                                }
                                else
                                {

                                    Month tempMonth = new Month(year, month);
                                    months.Add(tempMonth);
                                    days = tempMonth.Days;
                                }

                                days.Add(new Day(m));
                            }
                        }
                    }


                    // A second pass adds months that exist at the month level even when no day
                    // members were found for them; months already created by the day pass are
                    // skipped.
                    if (td.MonthLevel != null)
                    {
                        MemberReadOnlyCollection ms = member.GetDescendants(td.MonthLevel);
                        for (int i = 0; i < ms.Count; i++)
                        {
                            IMember m = ms[i];
                            if (m.ParentLevel == td.MonthLevel && m.HasDateTimeInfo == true)
                            {
                                MemberDateTime temp = m.DateTimeInfo;

                                if (months.Contains(temp.Month.ToString()) == false)
                                {
                                    months.Add(new Month(temp.Year, temp.Month));
                                }

                            }
                        }
                    }

                    

                }

                return months;
            }
        }

        public IMember Member
        {
            get { return member; }
        }

        public string Key
        {
            get { return key; }
        }
    }
}
