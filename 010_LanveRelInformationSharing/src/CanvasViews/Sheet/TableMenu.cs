/*
 * Builds the context menu for grid documents and three checkable menu items that act on one
 * element document or a whole selection of them. The menu adds a "Widget Size" entry only when the
 * host can be edited. Each item's static Create accepts either a single document, wrapped into a
 * one-element list, or a sequence, and returns null for anything else. CanExecute repeats the same
 * type tests, so a true result means Create will not return null. Each item starts checked only if
 * every document already has the state, and on execution pushes the current Checked value to all
 * of them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using LanveRel.GridServices;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	public class TableMenu : ElementMenu
	{
		private const string Export_ITEM = "Export";
		private const string Merged_ITEM = "Merged";
		private const string Grouped_ITEM = "Grouped";
		private const string All_Cells_ITEM = "All Cells";
		private const string Formating_ITEM = "Formating";

		public TableMenu(GridDocument host)
			: base(host, ElementMenuGroups.Settings | ElementMenuGroups.Data)
		{
			// Read-only hosts get no Widget Size entry at all.
			if (!host.ReadOnly) {
				var widgetSizeToolstripMenu = new PrismContextMenuItem("Widget Size", "menu:WidgetSize_Menu")
				                              	{Visible = true, GetFromToolbarsManager = true};
				// Index 2 places the entry third, so the settings group must already hold at least
				// two items at this point.
				this.SettingsGroup.Items.Insert(2, widgetSizeToolstripMenu);
			}
		}
	}

	/// <summary>
	/// Bridge to the Checkable Widget Item factory
	/// </summary>
	public class ShowShortcutsHeader : SEItem
	{
		private readonly IEnumerable<ElementDocument> _docs;

		private ShowShortcutsHeader(IEnumerable<ElementDocument> documents)
			: base("Show Shortcuts Header", "Show Shortcuts Header")
		{
			PrismNullArgumentException.VerifyNotNull(documents, "documents");
			this._docs = documents;
			Tooltip = "Enable/Disable the visiblity of the Shortcuts Header appears when the mouse enters the Widget.";
			IsStateControl = true;
			AutoCollapsOnClick = false;
			// All returns true on an empty sequence, so an empty selection starts checked; a mixed
			// selection, e.g. two of three enabled, starts unchecked.
			Checked = _docs.All(e => e.IsCanvasHeaderEnabled);
		}

		protected override void ExecutionBody()
		{
			// The same Checked value is written to every document, so a mixed selection becomes
			// uniform after one click.
			_docs.ForEach(e => e.SetIsCanvasHeaderVisible(Checked, true));
		}

		public static ShowShortcutsHeader Create(object o)
		{
			if (o is ElementDocument) {
				// Wrapping the single document lets the constructor and ExecutionBody handle one
				// code path for both cases.
				return new ShowShortcutsHeader(Collections.CreateList((ElementDocument) o));
			}
			if (o is IEnumerable<ElementDocument>) {
				return new ShowShortcutsHeader((IEnumerable<ElementDocument>) o);
			}
			return null;
		}

		public static bool CanExecute(object o)
		{
			return o is ElementDocument || o is IEnumerable<ElementDocument>;
		}
	}

	/// <summary>
	/// Bridge to the Checkable Widget Item factory
	/// </summary>
	public class LockElementItem : SEItem
	{
		private readonly IEnumerable<ElementDocument> _docs;

		private LockElementItem(IEnumerable<ElementDocument> documents)
			: base("Lock for Layout Changes", "Lock for Layout Changes")
		{
			PrismNullArgumentException.VerifyNotNull(documents, "documents");
			this._docs = documents;
			Tooltip = "Enable/Disable the ability to Move/Resize the Widget.";
			IsStateControl = true;
			AutoCollapsOnClick = false;
			Image = ResourceExtractor.GetImage("pin.png");
			// As with the header item, the lock starts checked only when every document is locked.
			Checked = _docs.All(e => e.IsLocked);
		}

		protected override void ExecutionBody()
		{
		    _docs.ForEach(e => e.SetIsLocked(Checked, true));
		}

		public static LockElementItem Create(object o)
		{
			if (o is ElementDocument) {
				return new LockElementItem(Collections.CreateList((ElementDocument)o));
			}
			if (o is IEnumerable<ElementDocument>) {
				return new LockElementItem((IEnumerable<ElementDocument>)o);
			}
			return null;
		}

		public static bool CanExecute(object o)
		{
			return o is ElementDocument || o is IEnumerable<ElementDocument>;
		}
	}

	public class ShowHeaderItem : SEItem
	{
		private readonly IEnumerable<ElementWithHeaderDocument> _docs;

		private ShowHeaderItem(IEnumerable<ElementWithHeaderDocument> documents)
			: base("Show Title", "SetTitleVisiblity")
		{
			PrismNullArgumentException.VerifyNotNull(documents, "documents");
			_docs = documents;
			GetFromToolbarsManager = false;
			IsStateControl = true;
			AutoCollapsOnClick = false;
			Checked = _docs.All(e => e.ShowTitle);
		}

		protected override void ExecutionBody()
		{
			_docs.ForEach(e => {
								// Title visibility is changed through a per-document context
								// command, not a direct setter; the cast throws if the command
								// created under this name is not a SetTitleVisiblityCommand.
								var command = (SetTitleVisiblityCommand)e.CreateContextCommand("SetTitleVisiblity");
								command.State = Checked;
								command.Execute();
							  });
		}

		public static ShowHeaderItem Create(object o)
		{
			if (o is ElementWithHeaderDocument) {
				return new ShowHeaderItem(Collections.CreateList((ElementWithHeaderDocument) o));
			}
			if (o is IEnumerable<ElementWithHeaderDocument>) {
				return new ShowHeaderItem((IEnumerable<ElementWithHeaderDocument>) o);
			}
			return null;
		}

		public static bool CanExecute(object o)
		{
			return o is ElementWithHeaderDocument || o is IEnumerable<ElementWithHeaderDocument>;
		}
	}
}
