/*
 * Tracks a first and last member date and a timestamp for each dimension base column, and keeps
 * these records in a list. TimeOptimizedMemberValues is a plain holder with settable properties.
 * TimeOptimizedMembersValues owns the list and answers queries by scanning it in order, either by
 * column or by the age of the timestamp.
 */
using System.ComponentModel.Design;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.Common;
using Prism.Runtime.UAS.Providers;




namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
	public class TimeOptimizedMemberValues
	{
		private DateTime timeStamp;
        private DateTime firstMember;
		private DateTime	lastMember;
		private string dimensionBaseColumn;

		/// <summary>
		/// All three dates start at DateTime.MinValue and the column starts as an empty string, so
		/// a fresh record never counts as up to date and never matches a null column name.
		/// </summary>
		public TimeOptimizedMemberValues()
		{
			timeStamp = DateTime.MinValue;
            firstMember = DateTime.MinValue;
			lastMember = DateTime.MinValue;
			dimensionBaseColumn = "";
		}

		public DateTime LastMember
		{
			get{return lastMember;}
			set{lastMember = value;}
		}

        public DateTime FirstMember
        {
            get{return firstMember;}
            set{firstMember = value;}
        }

		public DateTime TimeStamp
		{
			get{return timeStamp;}
			set{timeStamp = value;}
		}

		public string DimensionBaseColumn
		{
			get{return dimensionBaseColumn;}
			set{dimensionBaseColumn = value;}
		}
	}

	public class TimeOptimizedMembersValues 
	{
		List<TimeOptimizedMemberValues> membersValues;

		public TimeOptimizedMembersValues()
		{
			membersValues = new List<TimeOptimizedMemberValues>();
		}
		
		public List<TimeOptimizedMemberValues> MembersValues
		{
			get{return membersValues;}
			set{membersValues = value;}
		}

		public List<string> GetUpToDateTimeDimensions()
		{
			List<string> dimensions = new List<string>();
			for(int i=0; i< membersValues.Count; i++)
			{
				TimeOptimizedMemberValues memberValue = membersValues[i];
				// Keeps records stamped within the last 24 hours: if it is noon now, a stamp from
				// 13:00 the previous day is kept and one from 11:00 the previous day is dropped;
				// DateTime.Now is read again on each pass.
				if(DateTime.Now.AddDays(-1) < memberValue.TimeStamp)
				{
					dimensions.Add(memberValue.DimensionBaseColumn);
				}
			}
			return dimensions;
		}

		public TimeOptimizedMemberValues GetMemberValues(string baseColumn)
		{
			for(int i=0; i< membersValues.Count; i++)
			{
				TimeOptimizedMemberValues memberValue = membersValues[i];
				// This is an ordinal, case-sensitive match; the first matching record in list
				// order wins, and null is returned when none matches.
				if(memberValue.DimensionBaseColumn.Equals(baseColumn))
				{
					return memberValue;
				}
			}
			return null;
		}
	}
}
