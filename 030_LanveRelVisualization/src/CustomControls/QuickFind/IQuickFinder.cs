using System;
using System.Collections.Generic;
using System.Drawing;

namespace LanveRel.Visualization.CustomControls.QuickFind
{
	/// <summary>
	/// A source of quick-find results. Find runs on the finders thread with the lowercased term;
	/// a finder may set or watch the canceled flag.
	/// </summary>
	public interface IQuickFinder : IDisposable
	{
		List<QFItem> Find(string text, ref bool canceled);
		void PreviousOperationCanceled();
	}

	/// <summary>
	/// The element a quick find drops down from: its screen bounds and the window that hosts the popup.
	/// </summary>
	public interface IQFOwner
	{
		Rectangle AbsBounds { get; }
		Prism.Runtime.Common.Controls.IPopupOwnerWindow ParentWindow { get; }
	}
}
