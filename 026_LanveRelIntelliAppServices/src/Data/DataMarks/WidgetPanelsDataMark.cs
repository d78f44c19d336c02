namespace LanveRel.IntelliAppServices.Data.DataMarks
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using LanveRel.IntelliAppServices.Data.Panels;
	using LanveRel.IntelliAppServices.Data.Panels.Items;
	using LanveRel.IntelliAppServices.Parameters;
	using Prism.Libraries.QuestionComposition.Data;
	using Prism.Libraries.QuestionComposition.Data.Parameterization;
	using Prism.Libraries.QuestionComposition.Data.Sets;
	using Prism.Runtime.AES.Documents;
	using Prism.Runtime.AES.Host;

	/// <summary>
	///     A data mark that expresses a widget and/or panels as its value.
	/// </summary>
	public class WidgetPanelsDataMark : DataMark
	{
		/// <summary>
		///     Initializes a new instance of the <see cref="WidgetPanelsDataMark" /> class.
		/// </summary>
		/// <param name="hostingItem">
		///     The panel item that hosts this data mark.
		/// </param>
		/// <param name="underlyingPlaceholder">
		///     The structure from which this data mark is constructed.
		/// </param>
		/// <param name="expression">
		///     The parseable expression that represents this data mark.
		/// </param>
		internal WidgetPanelsDataMark(
			DataPanelItem hostingItem,
			AssignablesPlaceholder underlyingPlaceholder,
			string expression)
			: base(hostingItem, underlyingPlaceholder, expression)
		{
			// The expression is parsed only once here, so the title and panel names stay fixed
			// afterward.
			this.InitAttributes();
		}

		/// <summary>
		///     Gets a value indicating whether this expression represents the hosting widget.
		/// </summary>
		public bool IsSelf
		{
			// The title "self", in any letter case, refers to the hosting widget itself.
			get { return this.WidgetTitle.Equals("self", StringComparison.OrdinalIgnoreCase); }
		}

		/// <summary>
		///     Gets the title of the widget.
		/// </summary>
		public string WidgetTitle { get; private set; }

		/// <summary>
		///     Gets the collection of names of the panels pointed to by this data mark.
		/// </summary>
		private Dictionary<string, bool> WidgetPanelNames { get; set; }

		/// <summary>
		///     Tries to find the widget in the list of siblings whose title matches the title specified by this data mark.
		/// </summary>
		/// <returns>
		///     The widget found, or null if not found.
		/// </returns>
		public IWidgetV2 TryResolveWidget()
		{
			IWidgetV2 widget = null;
			if (this.IsSelf)
			{
				widget = this.Host.Host;
			}
			else
			{
				// When several siblings share a title, the first one wins. Every IWidgetV2 sibling
				// must also be an IDocument, or the cast throws.
				widget = this.Host.Siblings.OfType<IWidgetV2>()
					.Where(w => ((IDocument)w).Title.Equals(this.WidgetTitle, StringComparison.OrdinalIgnoreCase))
					.FirstOrDefault();
			}

			return widget;
		}

		/// <summary>
		///     Tries to find the sets in the panels this data mark is pointing at.
		/// </summary>
		/// <returns>
		///     A value holding a collection of <see cref="Set" /> instances, or <c>null</c>
		///     if the widget is not found.
		/// </returns>
		protected override IntelliValue TryResolveSourceValue()
		{
			// Get the pointed-to widget (might be self).
			var widget = this.TryResolveWidget();
			if (widget == null)
			{
				return null;
			}

			// With no panel names given, every panel of the widget is used.
			IEnumerable<DataPanel> targetPanels = widget.Data.Panels;

			// Filter panels.
			if (this.WidgetPanelNames != null && this.WidgetPanelNames.Count > 0)
			{
				// Panel IDs are lowercased so they match the names, which were lowercased when
				// parsed.
				targetPanels = targetPanels
					.Where(p => this.WidgetPanelNames.ContainsKey(p.ID.ToLower()));
			}

			// We have one sequence of list just of sets, all sets (by reference) from that
			// collection.
			var listSets =
				from p in targetPanels

				from item in p.Items.OfType<SetItem>()
				where item.Dimensionality.DimensionType != DimensionTypes.Standard

				from set in item.EnumerateHierarchy()
				select set;

			// The environment comes from the hosting widget, even when the sets come from a
			// sibling.
			return new IntelliValue(
				((IHierarchy)this.Host.Host).GetEnvironment(),
				IntelliValueType.Sets,
				new SetCollection(listSets));
		}

		/// <summary>
		///     Reads the widget title and the optional panel names from the expression.
		/// </summary>
		private void InitAttributes()
		{
			// Only the first colon splits the expression, so any later colon stays in the panel
			// list. The title is not trimmed, so "Orders :x" looks for the title "Orders ".
			int separatorIndex = this.Expression.IndexOf(":");
			if (separatorIndex < 0)
			{
				this.WidgetTitle = this.Expression;
				return;
			}

			this.WidgetTitle = this.Expression.Substring(0, separatorIndex);
			// A trailing colon leaves WidgetPanelNames null, and the mark then takes every panel.
			if (separatorIndex + 1 < this.Expression.Length)
			{
				// Example: "Orders: Main, Extra" gives the names "main" and "extra". Names that
				// repeat after trimming and lowercasing make ToDictionary throw an
				// ArgumentException. An empty entry, as in "a,,b", becomes an empty-string key.
				string[] panelNames = this.Expression.Substring(separatorIndex + 1).Split(new[] { ',' });
				this.WidgetPanelNames = panelNames
					.Select(p => p.Trim().ToLower())
					.ToDictionary(s => s, s => true);
			}
		}
	}
}
