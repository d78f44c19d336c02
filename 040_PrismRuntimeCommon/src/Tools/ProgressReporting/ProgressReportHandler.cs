/*
 * Callback that receives one ProgressReport.
 */
namespace Prism.Runtime.Common.Tools.ProgressReporting
{
	public delegate void ProgressReportHandler(ProgressReport progress);
}
