/*
 * Formatting helpers for widget data panel items. They attach numeric or date-time mask formats to
 * an item, gather the formats held by a widget's items, and resolve the members that those formats
 * refer to through their expressions, measure refs and UAL metadata. Resolving first saves any
 * unbuilt, non-empty expressions against the datasource document with a WidgetUalRefsProvider,
 * then merges the provider's results with each format's UAL metadata. Results are keyed by
 * UniqueID, so a member is returned once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.IntelliAppServices.Data {
	public static class FormattingTools {
		/// <summary>
		/// Throws if the item is neither a numeric dimension nor a MeasureItem, otherwise adds a
		/// new MaskFormat to the item's formats.
		/// </summary>
		public static void ApplyNumericMask(DataPanelItem item, string mask) {
			PrismNullArgumentException.VerifyNotNull(item, "item");
			PrismNullArgumentException.VerifyNotNullOrEmpty(mask, "mask");

			// A MeasureItem passes this check whatever its dimensionality.
			if (!DimensionSettings.IsNumericDimension(item.Dimensionality) && !(item is MeasureItem))
				throw new InvalidOperationException(String.Format("Item, '{0}' is of not a measure or numeric dimensiona and cannot be applied with numeric formatting", item.Caption));

			var hasExistingFormat = item.HasFormats;
			var nfmt = new MaskFormat();

			item.Formats.Add(nfmt);
		}

		public static void ApplyDateTimeMask(DataPanelItem item, String mask) {
			PrismNullArgumentException.VerifyNotNull(item, "item");
			PrismNullArgumentException.VerifyNotNullOrEmpty(mask, "mask");

			if (!DimensionSettings.IsTimeDimension(item.Dimensionality))
				throw new InvalidOperationException(String.Format("Item, '{0}' is of non-time dimensionality and cannot be applied with date-time formatting", item.Caption));

			// Only mask formats holding a DateTimeMask are removed, so other formats on the item
			// are kept and the item ends with one new date-time mask.
			if (item.HasFormats) {
				item.Formats.RemoveAll(f => f is MaskFormat && ((MaskFormat)f).Mask is DateTimeMask);
			}

			var dtmf = new DateTimeMask();
			dtmf.MaskString = mask;
			dtmf.Culture = System.Culture.Current;

			var mf = new MaskFormat();
			mf.Mask = dtmf;

			item.Formats.Add(mf);
		}


		/// <summary>
		/// Same as ResolveUal but keeps only results that are IMember instances.
		/// </summary>
		public static IEnumerable<IAssignable> ResolveUalMeasures(this DataPanelItem item, WidgetUalRefsProvider refProvider) {
			return item.ResolveUal(refProvider).OfType<IMember>();
		}

		/// <summary>
		/// Returns members keyed by UniqueID; an item with no formats yields an empty sequence.
		/// </summary>
		public static IEnumerable<IAssignable> ResolveUal(this DataPanelItem item, WidgetUalRefsProvider refProvider) {
			var dsdoc = item.Datasource;
			// A null provider is replaced by one built from the item's host's host.
			refProvider = refProvider ?? new WidgetUalRefsProvider(item.Host.Host);
			var resolvedMembers = new Dictionary<string, IAssignable>();

			if (!item.HasFormats)
				return resolvedMembers.Values;

			var exprs = item.Formats.SelectMany(f => f.GetExpressions());

			// Unbuilt expressions are saved first so their refs can resolve below; a failing save
			// is swallowed and the loop moves on.
			foreach (var e in exprs.Where(e => !e.IsEmpty && !e.IsBuilt)) {
				try {
					e.Save(dsdoc, refProvider);
				}
				catch { }
			}

			//Format-based UAL handling
			var refs = item.Formats.SelectMany(vf => vf.GetUalRefs()).OfType<MeasureRef>();
			// Resolve can return null, and the next filter drops those results.
			var resolvedRefs = refs.Select(mref => refProvider.Resolve(mref));

			// These queries are lazy, so ContainsKey is checked while the loop below fills the
			// dictionary: if a ref member and a metadata member share a UniqueID, only the first
			// one reached is added.
			var filtered = resolvedRefs.Where(resolved => resolved != null && !resolvedMembers.ContainsKey(resolved.UniqueID));

			var resolvableMembers = filtered.OfType<IMember>();

			// A format whose metadata lookup throws contributes nothing instead of ending the
			// whole call.
			var uald = item.Formats.SelectMany(vf => {
				try {
					return vf.GetUalMetadata(dsdoc, refProvider);
				}
				catch {
					return Enumerable.Empty<IAssignable>();
				}

			}).Where(resolved => !resolvedMembers.ContainsKey(resolved.UniqueID));

			var moreMembers = resolvableMembers.Union(uald);

			foreach (var m in moreMembers)
				resolvedMembers.Add(m.UniqueID, m);

			return resolvedMembers.Values;
		}

		public static IEnumerable<KeyValuePair<DataPanelItem, IAssignable>> ResolveUalMeasures(this WidgetData wdata) {
			return wdata.ResolveUalMeasures(null);
		}

		/// <summary>
		/// Works like the item version across every item that has formats and passes the predicate,
		/// pairing each member with the first item that produced it.
		/// </summary>
		public static IEnumerable<KeyValuePair<DataPanelItem, IAssignable>> ResolveUalMeasures(this WidgetData wdata, Predicate<DataPanelItem> dpiPredicate) {
			var dsdoc = wdata.Datasource;
			// One provider, built from the widget, serves all items.
			var refProvider = new WidgetUalRefsProvider(wdata);
			Dictionary<String, KeyValuePair<DataPanelItem, IAssignable>> resolvedMembers = new Dictionary<string, KeyValuePair<DataPanelItem, IAssignable>>();

			var panelsEnum = wdata.EnumerateFormats(dpiPredicate);

			foreach (var panelFormats in panelsEnum) {
				var exprs = panelFormats.Value.SelectMany(f => f.GetExpressions());
				foreach (var e in exprs.Where(e => !e.IsEmpty && !e.IsBuilt)) {
					try {
						e.Save(dsdoc, refProvider);
					}
					catch { }
				}

				//Format-based UAL handling
				var refs = panelFormats.Value.SelectMany(vf => vf.GetUalRefs()).OfType<MeasureRef>();
				var resolvedRefs = refs.Select(mref => refProvider.Resolve(mref));

				// The dictionary spans all items, so a member already found for an earlier item is
				// skipped here.
				var filtered = resolvedRefs.Where(resolved => resolved != null && !resolvedMembers.ContainsKey(resolved.UniqueID));

				var resolvableMembers = filtered.OfType<IMember>();

				// Unlike the item version, metadata errors are not caught here and propagate to
				// the caller, and only IMember results are kept.
				var uald = panelFormats.Value.SelectMany(vf => vf.GetUalMetadata(dsdoc, refProvider)).OfType<IMember>().Where(resolved => !resolvedMembers.ContainsKey(resolved.UniqueID));
				var moreMembers = resolvableMembers.Union(uald);

				foreach (var m in moreMembers)
					resolvedMembers.Add(m.UniqueID, new KeyValuePair<DataPanelItem, IAssignable>(panelFormats.Key, m));
			}

			return resolvedMembers.Values;
		}

		public static IEnumerable<VisualFormat> ExtractFormats(this WidgetData wdata) {
			PrismNullArgumentException.VerifyNotNull(wdata, "wdata");

			// Items without formats are skipped; formats from all items are flattened into one
			// sequence.
			return wdata.Panels.EnumerateAll().Where(dpi => dpi.HasFormats).SelectMany(dpi => dpi.Formats);
		}

		public static IEnumerable<VisualFormat> ExtractNonBackgroundFormats(this WidgetData wdata) {
			PrismNullArgumentException.VerifyNotNull(wdata, "wdata");

			// Limited to items in non-background panels.
			return wdata.Panels.EnumerateNonBackground().SelectMany(panel => panel.Items).Where(dpi => dpi.HasFormats).SelectMany(dpi => dpi.Formats);
		}

		public static IEnumerable<KeyValuePair<DataPanelItem, IEnumerable<VisualFormat>>> EnumerateFormats(this WidgetData wdata, Predicate<DataPanelItem> dpiPredicate) {
			PrismNullArgumentException.VerifyNotNull(wdata, "wdata");

			// A null predicate accepts every item that has formats.
			return wdata.Panels.EnumerateAll()
				.Where(dpi => dpi.HasFormats && (dpiPredicate == null || dpiPredicate(dpi)))
				.Select(dpi => new KeyValuePair<DataPanelItem, IEnumerable<VisualFormat>>(dpi, dpi.Formats));
		}

		public static IEnumerable<KeyValuePair<DataPanelItem, IEnumerable<VisualFormat>>> EnumerateFormats(this WidgetData wdata) {            
			return wdata.EnumerateFormats(null);
		}

		public static IEnumerable<VisualFormat> ExtractFormats(this WidgetData wdata, IAssignable a) {
			PrismNullArgumentException.VerifyNotNull(wdata, "wdata");
			PrismNullArgumentException.VerifyNotNull(a, "a");

			var dim = DataSourceDocument.GetDimensionality(a);
			// An item matches if its assignable has a's UniqueID, or if its dimensionality is
			// non-null, not Background, and equals a's dimensionality.
			var q = wdata.Panels.EnumerateAll().Where(dpi => dpi.HasFormats && (dpi.Assignable.UniqueID == a.UniqueID || (dpi.Dimensionality != null && dpi.Dimensionality.DimensionType != Prism.Libraries.QuestionComposition.Data.DimensionTypes.Background && dpi.Dimensionality == dim)));

			return q.SelectMany(dpi => dpi.Formats);
		}

		public static IEnumerable<MetadataFormat> ExtractMetadataFormats(this WidgetData wdata) {
			// Every item gets an entry, including items with no formats.
			return wdata.Panels.EnumerateAll().Select(dpi => new WidgetMetadataFormat(dpi, dpi.Formats));
		}

		public static IEnumerable<MetadataFormat> CloneMetadataFormats(this WidgetData wdata) {
			// Each entry wraps the result of Clone on the item's collection instead of the
			// collection itself.
			return wdata.Panels.EnumerateAll().Select(dpi => new WidgetMetadataFormat(dpi, (BindableCollection<VisualFormat>)dpi.Formats.Clone()));
		}
	}
}
