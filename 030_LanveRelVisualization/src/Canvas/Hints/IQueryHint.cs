/*
 * Declares a settable hint holding text, progress, query counts, a cancel callback and a flag for
 * allowing cancelation.
 */
using System;

namespace LanveRel.Visualization.Canvas.Hints
{
	public interface IQueryHint
	{
		bool AllowCancelation { get; set; }
		EventHandler CancelCallBack { get; set; }
		string Text { get; set; }
		int Progress { get; set; }
		int QueriesCount { get; set; }
		int ExecutedQueries { get; set; }
	}
}
