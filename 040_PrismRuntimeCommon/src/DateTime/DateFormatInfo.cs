using System.Xml;
using System.Globalization;

using Prism.Runtime.Common.Resources;

namespace Prism.Runtime.Common.DateTime
{
    /// <summary>
    /// Classe d'information sur un format de date
    /// </summary>
    public class DateFormatInfo
    {
        /// <summary>
        /// Champ date contenant l'ensemble des intervales dans le format
        /// </summary>
		public DateInterval ParticipatingDateIntervals;
        /// <summary>
        /// Champ date contenant le format en chaîne de caratère
        /// </summary>
		public string FormatCaption;
        /// <summary>
        /// Each string field holds a .NET date format applied to nowDate to build the caption; an
        /// empty string means the interval was never given a format.
        /// </summary>
        private bool isMultiFormat;
        private bool isEmpty;
        private string year;
        private string quarter;
        private string month;
        private string week;
        private string day;
        private string hour;
        private string minute;
        private string second;
        private System.DateTime nowDate;
        //Vrai si le format correspond au format date "Court"
        private bool isShortDatePattern;
        //Vrai si le format correspond au format date "Long"
        private bool isLongDatePattern;
        //Vrai si le format correspond au format date "Jour du mois"
        private bool isMonthDayPattern;
        //Vrai si le format correspond au format date "Année du mois"
        private bool isYearMonthPattern;

        /// <summary>
        /// Only copied by the copy constructor and Clone, and set through its property; nothing in
        /// this class computes it from the intervals.
        /// </summary>
        private DateInterval smallestDateIntervalInFormat;

        /// <summary>
        /// Constructeur de la classe
        /// </summary>
		public DateFormatInfo()
		{
		}

        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        /// <param name="dateFormatInfo"></param>
        /// <param name="culture"></param>
        /// <param name="nowDate"></param>
		public DateFormatInfo(DateFormatInfo dateFormatInfo, CultureInfo culture, System.DateTime nowDate)
		{
			// The copy keeps the source's intervals and formats but swaps any culture pattern flag
			// for the matching pattern of the given culture.
			SmallestDateIntervalInFormat = dateFormatInfo.SmallestDateIntervalInFormat;
			isEmpty = false;
			isMultiFormat = dateFormatInfo.IsMultiFormat;
			ParticipatingDateIntervals = dateFormatInfo.ParticipatingDateIntervals;
			
			year = dateFormatInfo.YearFormat;
			quarter = dateFormatInfo.QuarterFormat;
			week = dateFormatInfo.WeekFormat;

			// A year-month pattern replaces the month format, so a caption for a month shows the
			// culture's year and month together.
			if(dateFormatInfo.IsYearMonthPattern)
			{
				month = culture.DateTimeFormat.YearMonthPattern;
				isYearMonthPattern = true;
			}
			else
			{
				month = dateFormatInfo.MonthFormat;
			}

			// At most one day pattern applies, checked in this order: long, then short, then
			// month-day, then the stored DayFormat.
			if(dateFormatInfo.IsLongDatePattern)
			{
				day = culture.DateTimeFormat.LongDatePattern;
				isLongDatePattern = true;
			}
			else if(dateFormatInfo.IsShortDatePattern)
			{
				day = culture.DateTimeFormat.ShortDatePattern;
				isShortDatePattern = true;
			}
			else if(dateFormatInfo.IsMonthDayPattern)
			{
				day = culture.DateTimeFormat.MonthDayPattern;
				isMonthDayPattern = true;
			}
			else
			{
				day = dateFormatInfo.DayFormat;
			}

			hour = dateFormatInfo.HourFormat;
			minute = dateFormatInfo.MinuteFormat;
			second = dateFormatInfo.SecondFormat;
			
			// The caption is rebuilt from scratch in interval order, year first and second last,
			// each part followed by one space, so it always ends with a trailing space.
			FormatCaption = string.Empty;
			
			this.nowDate = nowDate;

			if((ParticipatingDateIntervals & DateInterval.Year) == DateInterval.Year)
			{
				FormatCaption += nowDate.ToString(year) + " ";
			}
			if((ParticipatingDateIntervals & DateInterval.Quarter) == DateInterval.Quarter)
			{
				if(quarter == "Q")
				{
					// Maps a month from 1 to 12 onto a quarter from 1 to 4: May gives (5 + 2) / 3
					// = 2, December gives (12 + 2) / 3 = 4.
					int quarter_of_year = (nowDate.Month + 2) /3;
					string quarter_label = string.Empty;
					if(quarter_of_year == 1) quarter_label = "Q1";
					if(quarter_of_year == 2) quarter_label = "Q2";
					if(quarter_of_year == 3) quarter_label = "Q3";
					if(quarter_of_year == 4) quarter_label = "Q4";
					
					FormatCaption += quarter_label + " ";
				}
				else
				{
					// Any quarter format other than "Q" is passed to DateTime.ToString, and its
					// output follows the "Qn, " label.
					string c = nowDate.ToString(quarter);
					
					int quarter_of_year = (nowDate.Month + 2) /3;
					string quarter_label = string.Empty;
					if(quarter_of_year == 1) quarter_label = "Q1";
					if(quarter_of_year == 2) quarter_label = "Q2";
					if(quarter_of_year == 3) quarter_label = "Q3";
					if(quarter_of_year == 4) quarter_label = "Q4";
				
					FormatCaption += quarter_label + ", " + c + " ";
				}
			}
			if((ParticipatingDateIntervals & DateInterval.Month) == DateInterval.Month)
			{
				FormatCaption += nowDate.ToString(month) + " ";
			}
			if((ParticipatingDateIntervals & DateInterval.Week) == DateInterval.Week)
			{
				FormatCaption += nowDate.ToString(week) + " ";
			}
			if((ParticipatingDateIntervals & DateInterval.Day) == DateInterval.Day)
			{
				FormatCaption += nowDate.ToString(day) + " ";
			}
			if((ParticipatingDateIntervals & DateInterval.Hour) == DateInterval.Hour)
			{
				FormatCaption += nowDate.ToString(hour) + " ";
			}
			if((ParticipatingDateIntervals & DateInterval.Minute) == DateInterval.Minute)
			{
				FormatCaption += nowDate.ToString(minute) + " ";
			}
			if((ParticipatingDateIntervals & DateInterval.Second) == DateInterval.Second)
			{
				FormatCaption += nowDate.ToString(second) + " ";
			}
		}

        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        /// <param name="participatingDateIntervals"></param>
        /// <param name="formats"></param>
        /// <param name="nowDate"></param>
        public DateFormatInfo(DateInterval participatingDateIntervals, string[] formats, System.DateTime nowDate)
        {
            // Every format starts empty, so an interval missing from the flags still reads back as
            // an empty string and never as null.
            isMultiFormat = false;
            year = string.Empty;
            quarter = string.Empty;
            month = string.Empty;
            week = string.Empty;
            day = string.Empty;
            hour = string.Empty;
            minute = string.Empty;
            second = string.Empty;
            FormatCaption = string.Empty;

            this.nowDate = nowDate;
            ParticipatingDateIntervals = participatingDateIntervals;
            // formats is read in order, one entry per flag that is set, in year, quarter, month,
            // week, day, hour, minute, second order. With Year and Month set, formats[0] is the
            // year and formats[1] the month. The array needs at least as many entries as there are
            // flags, or the read throws IndexOutOfRangeException.
            int k = 0;  // Index dans formats

            if ((participatingDateIntervals & DateInterval.Year) == DateInterval.Year)
            {
                year = formats[k++];
                // Assigned instead of appended because this is the first part of the caption.
                FormatCaption = nowDate.ToString(year) + " ";
            }
            if ((participatingDateIntervals & DateInterval.Quarter) == DateInterval.Quarter)
            {
                quarter = formats[k++];
                string q = quarter;
                int quarter_of_year = (nowDate.Month + 2) / 3;
                string quarter_label = string.Empty;
                if (quarter_of_year == 1) quarter_label = "Q1";
                if (quarter_of_year == 2) quarter_label = "Q2";
                if (quarter_of_year == 3) quarter_label = "Q3";
                if (quarter_of_year == 4) quarter_label = "Q4";

                // With General set the quarter label is appended like the other parts. Without it,
                // the caption is replaced by the quarter label alone, or by the label, a comma and
                // the formatted date, and whatever the year added is lost.
                if ((participatingDateIntervals & DateInterval.General) == DateInterval.General)
                    FormatCaption += quarter_label + " ";
                else
                    if (q == "Q")
                        FormatCaption = quarter_label;
                    else FormatCaption = quarter_label + ", " + nowDate.ToString(q);

            }
            if ((participatingDateIntervals & DateInterval.Month) == DateInterval.Month)
            {
                month = formats[k++];
                FormatCaption += nowDate.ToString(month) + " ";
            }
            if ((participatingDateIntervals & DateInterval.Week) == DateInterval.Week)
            {
                week = formats[k++];
                FormatCaption += nowDate.ToString(week) + " ";
            }
            if ((participatingDateIntervals & DateInterval.Day) == DateInterval.Day)
            {
                day = formats[k++];
                FormatCaption += nowDate.ToString(day) + " ";
            }
            if ((participatingDateIntervals & DateInterval.Hour) == DateInterval.Hour)
            {
                hour = formats[k++];
                FormatCaption += nowDate.ToString(hour) + " ";
            }
            if ((participatingDateIntervals & DateInterval.Minute) == DateInterval.Minute)
            {
                minute = formats[k++];
                FormatCaption += nowDate.ToString(minute) + " ";
            }
            if ((participatingDateIntervals & DateInterval.Second) == DateInterval.Second)
            {
                second = formats[k++];
                FormatCaption += nowDate.ToString(second) + " ";
            }
            // Two or more participating intervals make this a multi-format.
            isMultiFormat = (k > 1 ? true : false);
            isEmpty = false;
        }
		
        /// <summary>
        /// Indique si le format date doit être réécrit systématiquement
        /// </summary>
        public bool IsMultiFormat
        {
            get { return isMultiFormat; }
        }

        /// <summary>
        /// Indique si l'année est un des intervales dans le format
        /// </summary>
        public bool HasYear
        {
            // The Has properties only test the flags; a flag can be set while its format string is
            // still empty.
            get { return (ParticipatingDateIntervals & DateInterval.Year) == DateInterval.Year; }
        }

        /// <summary>
        /// Indique si le trimestre est un des intervales dans le format
        /// </summary>
        public bool HasQuarter
        {
            get { return (ParticipatingDateIntervals & DateInterval.Quarter) == DateInterval.Quarter; }
        }

        /// <summary>
        /// Indique si le mois est un des intervales dans le format
        /// </summary>
        public bool HasMonth
        {
            get { return (ParticipatingDateIntervals & DateInterval.Month) == DateInterval.Month; }
        }

        /// <summary>
        /// Indique si la semaine est un des intervales dans le format
        /// </summary>
        public bool HasWeek
        {
            get { return (ParticipatingDateIntervals & DateInterval.Week) == DateInterval.Week; }
        }

        /// <summary>
        /// Indique si le jour est un des intervales dans le format
        /// </summary>
        public bool HasDay
        {
            get { return (ParticipatingDateIntervals & DateInterval.Day) == DateInterval.Day; }
        }

        /// <summary>
        /// Indique si l'heure est un des intervales dans le format
        /// </summary>
        public bool HasHour
        {
            get { return (ParticipatingDateIntervals & DateInterval.Hour) == DateInterval.Hour; }
        }

        /// <summary>
        /// Indique si la minute est un des intervales dans le format
        /// </summary>
        public bool HasMinute
        {
            get { return (ParticipatingDateIntervals & DateInterval.Minute) == DateInterval.Minute; }
        }

        /// <summary>
        /// Indique si la seconde est un des intervales dans le format
        /// </summary>
        public bool HasSecond
        {
            get { return (ParticipatingDateIntervals & DateInterval.Second) == DateInterval.Second; }
		}

        /// <summary>
        /// Format associé à l'année, ex: yy, yyyy
        /// </summary>
        public string YearFormat
        {
            get { return year; }
            set
            {
                year = value;
                // Every format setter rebuilds the caption, so assigning several formats in a row
                // rebuilds it once per assignment.
                RefreshFormatCaption();
            }
        }

        /// <summary>
        /// Format associé au trimestre, ex: Q, TRI
        /// </summary>
        public string QuarterFormat
        {
            get { return quarter; }
            set
            {
                quarter = value;
                RefreshFormatCaption();
            }
        }

        /// <summary>
        /// Format associé au mois, ex: MM, MMMM
        /// </summary>
        public string MonthFormat
        {
            get { return month; }
            set
            {
                month = value;
                RefreshFormatCaption();
            }
        }

        /// <summary>
        /// Format associé à la semaine, ex: WW
        /// </summary>
        public string WeekFormat
        {
            get { return week; }
            set
            {
                week = value;
                RefreshFormatCaption();
            }
        }

        /// <summary>
        /// Format associé à la journée, ex: dd, ddd, dd-mm
        /// </summary>
        public string DayFormat
        {
            get { return day; }
            set
            {
                day = value;
                RefreshFormatCaption();
            }
        }

        /// <summary>
        /// Format associé à l'heure, ex: hh, hh:mm
        /// </summary>
        public string HourFormat
        {
            get { return hour; }
            set
            {
                hour = value;
                RefreshFormatCaption();
            }
        }

        /// <summary>
        /// Format associé à la minute, ex: mm
        /// </summary>
        public string MinuteFormat
        {
            get { return minute; }
            set
            {
                minute = value;
                RefreshFormatCaption();
            }
        }

        /// <summary>
        /// Format associé à la seconde, ex: ss
        /// </summary>
        public string SecondFormat
        {
            get { return second; }
            set
            {
                second = value;
                RefreshFormatCaption();
            }
        }
        /// <summary>
        /// Vrai si le format est vide
        /// </summary>
        public bool IsEmpty
        {
            get { return isEmpty; }
        }

        /// <summary>
        /// propriété associée au format du jour du mois
        /// </summary>
        public bool IsMonthDayPattern
        {
            get { return isMonthDayPattern; }
            set
            {
                // The four pattern flags exclude each other: setting one clears the others first,
                // even when the value is false.
                RestartPatterns();
                isMonthDayPattern = value;
            }
        }

        /// <summary>
        /// propriété associée au format du court
        /// </summary>
        public bool IsShortDatePattern
        {
            get { return isShortDatePattern; }
            set
            {
                RestartPatterns();
                isShortDatePattern = value;
            }
        }

        /// <summary>
        /// propriété associée au format du long
        /// </summary>
        public bool IsLongDatePattern
        {
            get { return isLongDatePattern; }
            set
            {
                RestartPatterns();
                isLongDatePattern = value;
            }
        }

        /// <summary>
        /// propriété associée au pattern d'année du mois
        /// </summary>
        public bool IsYearMonthPattern
        {
            get { return isYearMonthPattern; }
            set
            {
                RestartPatterns();
                isYearMonthPattern = value;
            }
        }

        /// <summary>
        /// Propriété associée à l'intervale le plus petit dans le format
        /// </summary>
        public DateInterval SmallestDateIntervalInFormat
        {
            // A plain stored value, not kept in step with ParticipatingDateIntervals.
            get { return smallestDateIntervalInFormat; }
            set { smallestDateIntervalInFormat = value; }
        }

        #region Load and Save
		/// <summary>
		/// read date format from xml nodes
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="header"></param>
        public void ReadXml(XmlReader reader, bool header)
        {
            // This value is read but then not used below.
            bool isEmptyElement = reader.IsEmptyElement;

            // Moves the reader one node forward before reading attributes, so the attributes come
            // from the node after the current one and not from the element the reader started on.
            reader.Read();

            //pouvoir selectionner ou non la répétition d'un format
            string att = reader.GetAttribute("isMultiFormat");
            // "1" sets General as well as isMultiFormat; in Equals, General means only the year,
            // quarter, month and day formats are compared.
            if (att == "1")
            {
                isMultiFormat = true;
                // Flags are only ORed in, never cleared, so intervals already set before the read
                // stay set.
                ParticipatingDateIntervals |= DateInterval.General;
            }
            else isMultiFormat = false;

            att = reader.GetAttribute("year");
            // "-" marks an interval that is absent, matching WriteXml. A missing attribute gives
            // null, which is not "-", so that interval is still added with a null format.
            if (att != "-")
            {
                // Week is neither read nor written, so a week format does not survive a save and
                // reload.
                YearFormat = att;
                ParticipatingDateIntervals |= DateInterval.Year;
            }

            att = reader.GetAttribute("quarter");
            if (att != "-")
            {
                QuarterFormat = att;
                ParticipatingDateIntervals |= DateInterval.Quarter;
            }

            att = reader.GetAttribute("month");
            if (att != "-")
            {
                MonthFormat = att;
                ParticipatingDateIntervals |= DateInterval.Month;
            }

            att = reader.GetAttribute("day");
            if (att != "-")
            {
                DayFormat = att;
                ParticipatingDateIntervals |= DateInterval.Day;
            }

            att = reader.GetAttribute("hour");
            if (att != "-")
            {
                HourFormat = att;
                ParticipatingDateIntervals |= DateInterval.Hour;
            }

            att = reader.GetAttribute("minute");
            if (att != "-")
            {
                MinuteFormat = att;
                ParticipatingDateIntervals |= DateInterval.Minute;
            }

            att = reader.GetAttribute("second");
            if (att != "-")
            {
                SecondFormat = att;
                ParticipatingDateIntervals |= DateInterval.Second;
            }
        }

		/// <summary>
		/// write date format from xml nodes
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="header"></param>
        public void WriteXml(XmlWriter writer, bool header)
        {
            // Without header the attributes go onto whatever element the caller has already
            // opened.
            if (header)
            {
                writer.WriteStartElement("DateFormatInfo");

            }
            writer.WriteAttributeString("isMultiFormat", isMultiFormat ? "1" : "0");
            // An absent interval is written as "-" so that ReadXml can skip it; a format that is
            // itself "-" cannot be saved.
            writer.WriteAttributeString("year", HasYear ? YearFormat : "-");
            writer.WriteAttributeString("quarter", HasQuarter ? QuarterFormat : "-");
            writer.WriteAttributeString("month", HasMonth ? MonthFormat : "-");
            writer.WriteAttributeString("day", HasDay ? DayFormat : "-");
            writer.WriteAttributeString("hour", HasHour ? HourFormat : "-");
            writer.WriteAttributeString("minute", HasMinute ? MinuteFormat : "-");
            writer.WriteAttributeString("second", HasSecond ? SecondFormat : "-");
            if (header)
            {
                writer.WriteEndElement();
            }
        }
        #endregion

        /// <summary>
        /// Renvoi la chaîne associée au format date
        /// </summary>
        /// <returns></returns>
		public override string ToString()
		{
			return FormatCaption;
		}

        /// <summary>
        /// clone the date format object
        /// </summary>
        /// <returns></returns>
		public object Clone()
		{
			// The initializer runs each format setter, so the caption is rebuilt several times.
			// nowDate is copied before the setters run, so those rebuilds format the same date.
			// The clone's isEmpty is false. The four pattern flags are copied as they are. The caption
			// is copied last, so it equals the original's.
			return new DateFormatInfo
			{
				nowDate = this.nowDate,
				isMultiFormat = this.IsMultiFormat,
				ParticipatingDateIntervals = this.ParticipatingDateIntervals,
				YearFormat = this.YearFormat,
				QuarterFormat = this.QuarterFormat,
				MonthFormat = this.MonthFormat,
				WeekFormat = this.WeekFormat,
				DayFormat = this.DayFormat,
				HourFormat = this.HourFormat,
				MinuteFormat = this.MinuteFormat,
				SecondFormat = this.SecondFormat,
				isMonthDayPattern = this.isMonthDayPattern, 
				isLongDatePattern=this.isLongDatePattern, 
				isShortDatePattern=this.isShortDatePattern, 
				isYearMonthPattern = this.IsYearMonthPattern,
				SmallestDateIntervalInFormat= SmallestDateIntervalInFormat,
				FormatCaption = this.FormatCaption
			};
		}

		/// <summary>
		/// Equal function
		/// </summary>
		/// <param name="date"></param>
		/// <returns></returns>
		public bool Equals(DateFormatInfo date)
		{
			// With General set on this instance, only the year, quarter, month and day formats are
			// compared, and the other instance's flags are ignored. date must not be null.
			if ((this.ParticipatingDateIntervals & DateInterval.General) == DateInterval.General)
			{
				if (  date.YearFormat == this.YearFormat
					&& date.QuarterFormat == this.QuarterFormat
					&& date.MonthFormat == this.MonthFormat
					&& date.DayFormat == this.DayFormat)
					return true;
			}
			else
			{
				// Without General, two formats are equal only if they have exactly the same single
				// interval and the same format for it. Any combination of intervals, Week, or an
				// empty set gives false.
				if (date.ParticipatingDateIntervals == this.ParticipatingDateIntervals)
				{
					if (date.ParticipatingDateIntervals == DateInterval.Year)
						return date.YearFormat == this.YearFormat;
					if (date.ParticipatingDateIntervals == DateInterval.Quarter)
						return date.QuarterFormat == this.QuarterFormat;
					if (date.ParticipatingDateIntervals == DateInterval.Month)
						return date.MonthFormat == this.MonthFormat;
					if (date.ParticipatingDateIntervals == DateInterval.Day)
						return date.DayFormat == this.DayFormat;
					if (date.ParticipatingDateIntervals == DateInterval.Hour)
						return date.HourFormat == this.HourFormat;
					if (date.ParticipatingDateIntervals == DateInterval.Minute)
						return date.MinuteFormat == this.MinuteFormat;
					if (date.ParticipatingDateIntervals == DateInterval.Second)
						return date.SecondFormat == this.SecondFormat;
					return false;
				}
				return false;
			}
			return false;
		}

        #region Private methods
        private void RestartPatterns()
        {
            isMonthDayPattern = false;
            isShortDatePattern = false;
            isLongDatePattern = false;
            isYearMonthPattern = false;
        }

        /// <summary>
        /// Rebuilds the caption from the year to the second parts, in interval order.
        /// </summary>
        private void RefreshFormatCaption()
        {
            FormatCaption = string.Empty;
            if ((ParticipatingDateIntervals & DateInterval.Year) == DateInterval.Year)
            {
                FormatCaption += nowDate.ToString(YearFormat) + " ";
            }
            if ((ParticipatingDateIntervals & DateInterval.Quarter) == DateInterval.Quarter)
            {
                string quarter_label = "Q" + ((nowDate.Month + 2) / 3);
                FormatCaption += (QuarterFormat == "Q" ? quarter_label : quarter_label + ", " + nowDate.ToString(QuarterFormat)) + " ";
            }
            if ((ParticipatingDateIntervals & DateInterval.Month) == DateInterval.Month)
            {
                FormatCaption += nowDate.ToString(MonthFormat) + " ";
            }
            if ((ParticipatingDateIntervals & DateInterval.Week) == DateInterval.Week)
            {
                FormatCaption += nowDate.ToString(WeekFormat) + " ";
            }
            if ((ParticipatingDateIntervals & DateInterval.Day) == DateInterval.Day)
            {
                FormatCaption += nowDate.ToString(DayFormat) + " ";
            }
            if ((ParticipatingDateIntervals & DateInterval.Hour) == DateInterval.Hour)
            {
                FormatCaption += nowDate.ToString(HourFormat) + " ";
            }
            if ((ParticipatingDateIntervals & DateInterval.Minute) == DateInterval.Minute)
            {
                FormatCaption += nowDate.ToString(MinuteFormat) + " ";
            }
            if ((ParticipatingDateIntervals & DateInterval.Second) == DateInterval.Second)
            {
                FormatCaption += nowDate.ToString(SecondFormat) + " ";
            }
        }
        #endregion
    }
}
