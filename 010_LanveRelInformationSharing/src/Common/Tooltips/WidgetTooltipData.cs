/*
 * Produces tooltip title and body text for data widgets, and can keep copies of the rows, columns
 * and background panel text. The constructor stores the widget as Source and the cache mask, then
 * builds the body through the virtual GenerateText, which subclasses override. GenerateText walks
 * the widget's panels through GeneratePanelText, which filters sets with ShouldDisplay and passes
 * any cached copy to SetPanelText. Tooltip switching is allowed only between tooltips of the same
 * Source widget.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Relationships;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.IntelliAppServices.WidgetInput;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSharing.Common.Tooltips {
	public class WidgetTooltipData : TooltipData {
		#region Private Fields

		/// <summary>
		/// A bit mask of panel types whose text is kept, tested with a bitwise AND, so
		/// PanelType.None caches nothing.
		/// </summary>
		private PanelType _panelsToCache;
		private string _backgroundText;
		private string _colsText;
		private string _rowsText;

		#endregion Private Fields

		#region Constructors

		protected WidgetTooltipData() : base(string.Empty) { }

		public WidgetTooltipData(IWidget widget, PanelType panelsToCache) : base(string.Empty) {
			// Check arguments
			PrismNullArgumentException.VerifyNotNull(widget, "widget");
			PrismNullArgumentException.VerifyNotNull(widget.Root, "widget.Root");

			Source = widget;
			// Source and the cache mask must be set before the body is generated, because
			// GeneratePanelText and the background helpers read them.
			_panelsToCache = panelsToCache;
			if (string.IsNullOrEmpty(widget.DataSourceDID))
				BodyText = GenerateEmptyWidgetText(widget);
			else
				BodyText = GenerateText(widget);
			TitleText = GetTitle(widget);
		}

		public WidgetTooltipData(IWidget widget) : this(widget, PanelType.None) {

		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Stays null unless the background panel is in the cache mask, because each background
		/// panel pass first resets it.
		/// </summary>
		public string BackgroundText {
			get { return _backgroundText; }
		}

		public string RowsText {
			get { return _rowsText; }
		}

		public string ColumnsText {
			get { return _colsText; }
		}

		#endregion Public Properties

		/// <summary>
		/// Each of the three switch checks adds two conditions to the base rule: the other tooltip
		/// must be non-null and must belong to the same Source widget.
		/// </summary>
		public override bool CanShowImmidiateAfter(TooltipData data) {
			return (base.CanShowImmidiateAfter(data) && (data != null) && (Source == data.Source));
		}

		public override bool CanSwitchFrom(TooltipData data) {
			return (base.CanSwitchFrom(data) && (data != null) && (Source == data.Source));
		}

		public override bool CanSwitchTo(TooltipData data) {
			return (base.CanSwitchTo(data) && (data != null) && (Source == data.Source));
		}

		/// <summary>
		/// With default title "Chart", an editable widget titled "Sales" gives "Sales (Chart)". A
		/// title of "Chart 2", or any title on a read-only widget, is returned unchanged, and an
		/// empty title gives "Chart".
		/// </summary>
		public static string GetTitle(IWidget widget) {
			if (widget == null)
				return string.Empty;

			if (!(widget is ElementDocument))
				return string.Empty;

			var defaultTitle = HierarchyFactory.GetDefaultTitle(widget as ElementDocument);
			if (string.IsNullOrEmpty(widget.Title))
				return defaultTitle;

			if (widget.Title.StartsWith(defaultTitle))
				return widget.Title;

			if (widget.ReadOnly)
				return widget.Title;

			return widget.Title + " (" + defaultTitle + ")";
		}

		#region GenerateText

		/// <summary>
		/// Merges scope hierarchy sets with the given background sets, and a background set
		/// replaces any scope set of the same dimensionality. For example, scope A and B plus
		/// background B and C yield scope A and background B and C. Dimension sets are then
		/// dropped, and nothing is written if none remain. Two background sets sharing a
		/// dimensionality make ToDictionary throw.
		/// </summary>
		protected virtual void GenerateBackgroundText(StringBuilder text, IEnumerable<Set> bgsets) {
			var sets = new List<Set>();
			if (((IQueriable)(Source as IWidget)).IsInScopeHierarchy)
				sets.AddRange(ScopeContainer.GetScopeHierarchySets(Source as IWidget));

			var bgdims = bgsets.ToDictionary(s => s.Dimensionality);
			sets.RemoveAll(s => bgdims.ContainsKey(s.Dimensionality));
			sets.AddRange(bgsets);
			sets.RemoveAll(s => s.IsDimension);
			if (sets.Count == 0)
				return;

			AppendNewLine(text);
			AppendHeaderText(text, "Background");

			AppendBodyStart(text);
			foreach (var set in sets) {
				if (!set.IsDimension) {
					AppendNewLine(text);
					// A set whose first member parameter is assigned is written as one line of
					// members under its dimension caption; otherwise the full set text is written.
					if (set.Members != null && set.Members.Parameters[0].IsAssigned) {
						SetTooltipData.GenerateSingleLineMembersText(
							text,
							set.Members,
							MetadataCaptions.ResolveDetailedDimensionCaption(set.Dimensionality));
					}
					else {
						SetTooltipData.GenerateSetText(set, text, null, false, true);
					}
				}
			}
			AppendNewLine(text);
			AppendBodyEnd(text);
		}

		protected virtual void GenerateBackgroundText(StringBuilder text, WidgetInputs inputs) {
			var bgpanel = inputs[PanelType.Background];
			GenerateBackgroundText(text, bgpanel.Data.OfType<Set>());
		}

		protected virtual string GenerateEmptyWidgetText(IWidget widget) {
			var text = new StringBuilder();
			AppendBodyStart(text);
			text.Append("Widget is not loaded with data.");
			AppendNewLine(text);
			text.Append("Use the <b>Data Layout Editor</b> to apply data on the Widget.");
			AppendBodyEnd(text);
			return text.ToString();
		}

		/// <summary>
		/// Returns false as soon as any non-dimension set in the list has a dimensionality that
		/// DataSourceDocument.IsHigher ranks above this set's.
		/// </summary>
		public static bool ShouldDisplay(Set set, List<Set> sets) {
			PrismNullArgumentException.VerifyNotNull(set, "set");
			PrismNullArgumentException.VerifyNotNull(sets, "sets");

			var shouldDisplay = true;
			for (var i = 0; i < sets.Count; i++) {
				var dim = sets[i].Dimensionality;
				if (!sets[i].IsDimension && DataSourceDocument.IsHigher(dim, set.Dimensionality)) {
					shouldDisplay = false;
					break;
				}
			}
			return shouldDisplay;
		}

		/// <summary>
		/// Returns whether any set text was written. Background panels gain scope hierarchy sets
		/// only for dimensionalities the panel lacks. Empty panels and list-item panels return
		/// false before anything is appended, which keeps the caller's separator logic correct.
		/// </summary>
		internal virtual bool GeneratePanelText(StringBuilder text, WidgetPanel panel, bool addNewLinePrefix) {
			if (panel.Type == PanelType.Background)
				_backgroundText = null;

			var sets = new List<Set>();
			sets.AddRange((Set[])panel.Sets.ToArray(typeof(Set)));

			if (panel.Type == PanelType.Background) {
				if (((IQueriable)(Source as IWidget)).IsInScopeHierarchy)
					sets.AddRange(ScopeContainer.GetScopeHierarchySets(Source as IWidget).Where(
						newset => sets.FirstOrDefault(existingset => existingset.Dimensionality == newset.Dimensionality) == null));
				sets.RemoveAll(s => s.IsDimension);
			}

			if (sets.Count == 0)
				return false;

			if (panel.Type == PanelType.ListItems)
				return false;

			StringBuilder paneltext = null;
			// The cached copy is built alongside the main text only for panel types in the mask; a
			// null builder tells SetPanelText to store nothing.
			if ((_panelsToCache & panel.Type) != PanelType.None)
				paneltext = new StringBuilder();

			var added = false;
			if (addNewLinePrefix)
				AppendNewLine(text);
			AppendHeaderText(text, panel.HeaderCaption);
			AppendNewLine(text);
			AppendBodyStart(text);

			for (var i = 0; i < sets.Count; i++) {
				var set = sets[i];
				if (ShouldDisplay(set, sets) && set != null) {
					added = true;
					SetTooltipData.GenerateSetText(set, text, false, true);
					AppendNewLine(text);

					if (paneltext != null) {
						SetTooltipData.GenerateSetText(set, paneltext, false, true);
						AppendNewLine(paneltext);
					}
				}
			}

			AppendBodyEnd(text);
			SetPanelText(panel.Type, paneltext);

			return added;
		}

		protected virtual void GenerateAdditionQueryInfoText(StringBuilder text, IWidget widget) {
			PrismNullArgumentException.VerifyNotNull(widget, "widget");
			var queryInfo = QueryTools.GetQueryInfo(widget, false);
			if (queryInfo == null)
				return;

			// The red error block appears only for a query error with a non-empty message; the
			// general query info follows whenever query info exists.
			if (queryInfo.IsQueryError && !string.IsNullOrEmpty(queryInfo.QueryError)) {
				AppendFontSizeColorStart(text, System.Drawing.Color.Red, 9);
				AppendBold(text, "Error Message");
				AppendFontEnd(text);
				AppendNewLine(text);
				AppendColorStart(text, System.Drawing.Color.DarkRed);
				AppendParagraphStart(text, 520);
				AppendBodyText(text, queryInfo.QueryError);
				AppendParagraphEnd(text);
				AppendFontEnd(text);
				AppendNewLine(text);
			}

			AppendBodyStart(text);
			RefreshWidgetButton.GenerateAdditionalQueyInfoText(text, queryInfo);
			AppendBodyEnd(text);
		}

		protected virtual string GenerateText(IWidget widget) {
			var text = new StringBuilder();

			if (widget is ChartDocument && widget.LinkedWidget != null && !((ChartDocument)widget).IsStandAlone) {
				AppendHeaderText(text, "Linked Widget");
				AppendNewLine(text);
				AppendBodyText(text, widget.LinkedWidget.Title);
				AppendNewLine(text);
				AppendNewLine(text);
			}

			var newline = false;
			WidgetPanel[] panels = null;
			// Reading Panels can throw; the failure is reported and a fixed message becomes the
			// whole body.
			try {
				panels = widget.Panels;
			}
			catch (Exception ex) {
				ErrorReporting.ReportException(new PrismExceptionWrap(ex,true,"Tooltip."+widget.GetType().Name));
				return "An error occured while generating tooltip";
			}
			
			// A blank line separates panels only after an earlier panel actually produced text.
			foreach (var t in panels) {
				if (t.Type != PanelType.ListItems) {
					if (newline)
						AppendNewLine(text);

					if (GeneratePanelText(text, t, false))
						newline = true;
				}
			}

			// Lists each element of the selection widget's current tuple; a null value or an empty
			// tuple adds nothing.
			if (widget is ISelectionWidget) {
				var selvalue = ((ISelectionWidget)widget).CurrentValue;
				if (selvalue != null) {
					var selset = selvalue.ValueAsTuple;
					if (selset.Count > 0) {
						AppendNewLine(text);
						AppendHeaderText(text, "Selected Members");
						AppendBodyStart(text);
						for (var i = 0; i < selset.Count; i++) {
							AppendNewLine(text);
							SetTooltipData.GenerateSetText(selset[i], text, false, true);
						}
						AppendBodyEnd(text);
						AppendNewLine(text);
					}

				}
			}

			GenerateAdditionQueryInfoText(text, widget);
			return text.ToString();
		}

		#endregion GenerateText

		#region Misc

		/// <summary>
		/// Only rows, columns and background have stored text; other cached panel types are built
		/// but discarded.
		/// </summary>
		private void SetPanelText(PanelType panel, StringBuilder text) {
			if (text == null)
				return;

			if (panel == PanelType.Rows)
				_rowsText = text.ToString();
			else if (panel == PanelType.Columns)
				_colsText = text.ToString();
			else if (panel == PanelType.Background)
				_backgroundText = text.ToString();
		}

		#endregion Misc
	}
}
