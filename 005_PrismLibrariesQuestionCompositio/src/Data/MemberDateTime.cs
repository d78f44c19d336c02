/*
 * Holds the parts of a date and time, with -1 marking an absent part, together with a DateTime
 * built from the parts that are present. ToString writes the seven parts as comma-separated
 * integers in the order year, quarter, month, day, hour, minute, second. FromString reads that
 * form back through the seven-part constructor, which rebuilds the DateTime. In that DateTime,
 * absent parts become the first month or day and midnight, and a quarter without a month maps to
 * the first day of the quarter.
 */
using System;
using System.CodeDom.Compiler;

using Prism.Runtime.UAS.Providers;

namespace Prism.Libraries.QuestionComposition.Data {
    public sealed class MemberDateTime:IDateTimeInfo {
        private const char SEPARATOR = ',';

        private int year;
        private int month;
        private int day;


        private int hour;
        private int minute;
        private int second;
        private int quarter;


        private DateTime dateTime;

        #region Static methods
        /// <summary>
        /// ExtractedDateTimeInformation
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static MemberDateTime FromString(string s) {
            if(s == null) {
                throw new ArgumentNullException("s");
            }

            string[] vals = s.Split(SEPARATOR);
            // Exactly seven fields are required, as in "2004,2,-1,-1,-1,-1,-1"; any other count
            // throws InvalidOperationException. Convert.ToInt32 throws on a field that is not a
            // number.
            if (vals.Length != 7) {
                throw new InvalidOperationException();
            }

            int y = Convert.ToInt32(vals[0]);
            int q = Convert.ToInt32(vals[1]);
            int m = Convert.ToInt32(vals[2]);
            int d = Convert.ToInt32(vals[3]);
            int h = Convert.ToInt32(vals[4]);
            int mi = Convert.ToInt32(vals[5]);
            int se = Convert.ToInt32(vals[6]);

            return new MemberDateTime(y, q, m, d, h, mi, se);
        }

        /// <summary>
        /// IsValid
        /// </summary>
        /// <param name="ints"></param>
        /// <returns></returns>
        public static bool IsValid(params int[] ints) {
            if(ints == null) {
                throw new ArgumentNullException("ints");
            }

            // True when the arguments add up to more than zero. All -1 gives a negative sum and
            // false, while (2004, -1, -1) sums to 2002 and gives true. An empty array gives 0 and
            // false.
            int X = 0;

            for (int i = 0; i < ints.Length; i++) {
                int prime = ints[i];
                X += prime;
            }

            return ( X > 0);
        }
        #endregion

        /// <summary>
        /// Contructor
        /// </summary>
        internal MemberDateTime() {
            // Every part starts absent, and the DateTime is tick 0, midnight on 1 January of year
            // 1.
            this.year = -1;
            this.month = -1;
            this.day = -1;
            this.quarter = -1;
            this.second = -1;
            this.minute = -1;
            this.hour = -1;
            this.dateTime = new DateTime(0);
        }

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="year"></param>
        /// <param name="quarter"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <param name="hour"></param>
        /// <param name="minute"></param>
        /// <param name="second"></param>
        public MemberDateTime(int year, int quarter, int month, int day, int hour, int minute, int second) {
            // Values below -1 are raised to -1, so every absent part carries the same marker.
            this.year = Math.Max(year, -1);
            this.quarter = Math.Max(quarter, -1);
            this.month = Math.Max(month, -1);
            this.day = Math.Max(day, -1);

            this.hour = Math.Max(hour, -1);
            this.minute = Math.Max(minute, -1);
            this.second = Math.Max(second, -1);

            // Quarter without a month: quarter q starts in month (q - 1) * 3 + 1, so quarter 3
            // gives 1 July of that year. The quarter must be 1 to 4, or the DateTime constructor
            // throws.
            if(this.quarter != -1 && this.month == -1) {
                this.dateTime = new DateTime(this.year, (this.quarter - 1) * 3 + 1, 1);
            }
            else {
                // Absent parts fall back to month 1, day 1 and 0 for the time, so (2004, -1, 5,
                // -1, -1, -1, -1) gives 1 May 2004 at midnight. When a month is present the
                // quarter is ignored here. The year must be a valid DateTime year, so -1 makes
                // this throw ArgumentOutOfRangeException.
                this.dateTime = new DateTime(
                    this.year,
                    Math.Max(this.month, 1),
                    Math.Max(this.day, 1),
                    Math.Max(this.hour, 0),
                    Math.Max(this.minute, 0),
                    Math.Max(this.second, 0));
            }
        }

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="year"></param>
        /// <param name="quarter"></param>
        public MemberDateTime(int year, int quarter) {
            this.year = Math.Max(year, -1);
            this.quarter = Math.Max(quarter, -1);

            this.month = -1;
            this.day = -1;
            this.hour = -1;
            this.minute = -1;
            this.second = -1;

            // Uses the quarter argument as passed, not the clamped field. Quarter 2 gives 1 April,
            // and a quarter outside 1 to 4 makes DateTime throw.
            this.dateTime = new DateTime(this.year, (quarter - 1) * 3 + 1, 1);
        }

        /// <summary>
        /// Year
        /// </summary>
        public int Year {
            get { return this.year; }
        }

        /// <summary>
        /// Month
        /// </summary>
        public int Month {
            get { return this.month; }
        }

        /// <summary>
        /// Day
        /// </summary>
        public int Day {
            get { return this.day; }
        }

        /// <summary>
        /// Hour
        /// </summary>
        public int Hour {
            get { return this.hour; }
        }

        /// <summary>
        /// Minute
        /// </summary>
        public int Minute {
            get { return this.minute; }
        }

        /// <summary>
        /// Second
        /// </summary>
        public int Second {
            get { return this.second; }
        }

        /// <summary>
        /// Quarter
        /// </summary>
        public int Quarter {
            get { return this.quarter; }
        }

        /// <summary>
        /// IsFullDate
        /// </summary>
        public bool IsFullDate {
            // Only year, month and day must be present; quarter and the time parts play no role.
            get { return (this.year > -1 && this.month > -1 && this.day > -1); }
        }

        /// <summary>
        /// AsDateTime
        /// </summary>
        public DateTime AsDateTime {
            get { return this.dateTime; }
        }


        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // The order matches FromString, so the output can be read back: year 2004 with quarter
            // 2 and nothing else prints as "2004,2,-1,-1,-1,-1,-1".
            return this.year + SEPARATOR.ToString() + this.quarter + SEPARATOR + this.month + SEPARATOR + this.day + SEPARATOR + this.hour + SEPARATOR + this.minute + SEPARATOR + this.second;
        }


        private class MemberDateTimePrimes {
            private static int[] primes;
            static MemberDateTimePrimes() {
                primes = new int[13];
                primes[0] = 2;
                primes[1] = 3;
                primes[2] = 5;
                primes[3] = 7;
                primes[4] = 11;
                primes[5] = 17;
                primes[6] = 19;
                primes[7] = 23;
                primes[8] = 29;
                primes[9] = 31;
                primes[10] = 37;
                primes[11] = 41;
            }

            public static int GetPrime(int ordinal) {
                if (ordinal >= primes.Length) {
                    throw new ArgumentOutOfRangeException("ordinal");
                }
                return primes[ordinal];
            }
        }
    }
}
