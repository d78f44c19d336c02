/*
 * Supplies the QuickFind control with a list of members taken from a text search document. Reload
 * rebuilds the list and clears the control's cache. Find returns that same list every time, and
 * Dispose empties it and drops the reference.
 */
using System.Collections.Generic;
using LanveRel.Visualization.CustomControls.QuickFind;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	public class TSFinder : IQuickFinder
	{
		List<QFItem> _items;
		QuickFind _qf;
		TextSearchDocument _tsdoc;
		internal TSFinder(TextSearchDocument tsdoc, QuickFind qf)
		{
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(tsdoc,"tsdoc");
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(qf,"qf");
			_qf = qf;
			_tsdoc = tsdoc;
			_items = new List<QFItem>();
		}

		/// <summary>
		/// The list and the QuickFind cache are cleared before the checks, so an error state or an
		/// empty filter leaves no stale items. Each entry of the first parameter's value becomes a
		/// QFItem holding the member's caption, its unique ID and the member itself.
		/// </summary>
		internal void Reload()
		{
			_items.Clear();
			_qf.ClearCache();
			if (_tsdoc.InQueryErrorState) return;
			if (!_tsdoc.HasFilteredMembers) return;
			var pv = _tsdoc.Set.GetMembers(MemberEvaluationMethods.AllMembersInHierarchy, false).Parameters[0].Value;
			for (int i = 0; i < pv.Count; i++)
			{
				var m = pv[i] as IMember;
				_items.Add(new QFItem(m.Caption,m.UniqueID,m));
			}
		}


		#region IQuickFinder Members

		public void PreviousOperationCanceled()
		{
			
		}

		/// <summary>
		/// Returns the list that Reload fills; neither argument is read, and after Dispose the
		/// result is null.
		/// </summary>
		public List<QFItem> Find(string text, ref bool canceled)
		{
			return _items;
		}

		public void Dispose()
		{
			if (_items == null) return;
			_items.Clear();
			_items = null;
		}

		#endregion
	}
}
