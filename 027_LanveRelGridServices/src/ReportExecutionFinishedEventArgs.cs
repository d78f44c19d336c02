/*
 * Describes how a report execution finished. The parameterless constructor sets the summary to
 * RefreshFromReader, and handlers can replace it through the setter.
 */
using System;

namespace LanveRel.GridServices
{
	public class ReportExecutionFinishedEventArgs : EventArgs
	{
		protected ReportExecutionSummary summary;

		public ReportExecutionFinishedEventArgs() 
		{
			summary = ReportExecutionSummary.RefreshFromReader;
		}

		public ReportExecutionFinishedEventArgs(ReportExecutionSummary summary) 
		{
			this.summary = summary;
		}

		#region Properties
		public ReportExecutionSummary Summary 
		{
			get{ return summary; }
			set{ summary = value;}
		}
		#endregion
	}
}
