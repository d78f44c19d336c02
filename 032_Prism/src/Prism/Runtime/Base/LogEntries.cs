/*
 * Entity type with settable properties for a log record, several of them nullable. It holds data
 * only and adds no behavior beyond its EntityObject base.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;

namespace Prism.Runtime.Base
{
	public class LogEntries : EntityObject
	{
		#region properties

		public long LOGID { get; set; }

		public string UserID { get; set; }

		public global::System.Nullable<System.DateTime> StartTime { get; set; }

		public global::System.Nullable<System.DateTime> EndTime { get; set; }

		public global::System.Nullable<int> Type { get; set; }

		public global::System.Nullable<int> Source { get; set; }

		public string RenneTiaID { get; set; }

		public string Details { get; set; }

		#endregion properties
	}
}
