/*
 * Builds the widget registry for the service: each document type is paired with a page type, a
 * writer, a reader and an XML root, and handed to HierarchyFactory.Register. RegisterHierarchy
 * runs once under a lock: first the fixed manifests with visual appearances and icons, then the
 * service's own widgets. Service widgets registered through RegisterWidgetStd also get a
 * lower-cased short name, which GetWidgetType resolves back to the type. Widgets whose class
 * carries DataPanelAttribute entries also get a panel description, which
 * GetDynamicWidgetsManifests hands out. Both lookups are filled only during registration and are
 * never cleared.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Drawing;
using System.Linq;

using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Serialization;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Resources;
using Prism.Service.Internals;
using DynamicUal = Prism.Libraries.QuestionComposition.Data.DynamicUal;



namespace Prism.Service
{
	/// <summary>
	/// A static hierarchy manifest for register and share widgets (document hierarchies).
	/// Registering a widget identifies the widget as a valid widget hierarchy. 
	/// </summary>
	public static class HierarchyManifest
	{
		/// <summary>
		/// Set only after a full registration succeeds; it is what makes a second RegisterHierarchy
		/// call throw.
		/// </summary>
		static bool _isRegistered;
		/// <summary>
		/// Registers all document hierarchies. May be called only once.
		/// </summary>
		internal static void RegisterHierarchy ()
		{
			// The check and the set of _isRegistered happen under the same lock, so two threads
			// calling at once cannot both pass the guard.
			lock (_lock) {
				// A repeat call throws here, before any manifest or dictionary entry is touched.
				if (_isRegistered)
					throw new InvalidOperationException ("Manifest cannot be registered more than one time.");

				// The fixed manifests are registered before the service widgets.
				RegisterHierarchy_PSM ();
				RegisterPrismServiceHierarchy ();

				// Reached only if both registration calls return; if either throws, the flag stays
				// false.
				_isRegistered = true;
			}
		}

		/// <summary>
		/// Public, so a caller can run it without the once-only guard; a second run throws
		/// ArgumentException from _fromDynamic.Add when the first short name repeats.
		/// </summary>
		public static void RegisterPrismServiceHierarchy ()
		{
			// The base widget type is registered directly rather than through RegisterWidgetStd,
			// so it gets no short name and GetWidgetType cannot resolve it. Besides the primary
			// "WidgetX" root, two more root names are listed in OptionalXmlRoots.
			HierarchyFactory.Register (new LmntManifest {
				Element = typeof (WidgetDocumentX),
				Page = typeof (SheetDocument),
				Writer = typeof (WidgetXDocumentWriter),
				Reader = typeof (WidgetXDocumentReader),
				XmlRoot = "WidgetX",
				OptionalXmlRoots = new[] { "WidgetXDocument", "WidgetDocumentX" },
			});

			// These widgets use the generic WidgetX writer and reader for their own type, and that
			// writer's XmlRoot.
			RegisterWidgetStd<PivotDocument, SheetDocument> ();
			RegisterWidgetStd<CalendarDocument, SheetDocument> ();
			RegisterWidgetStd<MemberListDocument, SheetDocument> ();
			RegisterWidgetStd<MeasureDocument, SheetDocument> ();
			RegisterWidgetStd<NumericBoxDocument, SheetDocument> ();
			RegisterWidgetStd<StringBoxDocument, SheetDocument> ();
			RegisterWidgetStd<PanelDocument, SheetDocument> ();
			RegisterWidgetStd<LabelDocument, SheetDocument> ();

			// Chart, action and image widgets have their own writer and reader but still take the
			// root name from the generic writer for their type.
			RegisterWidgetStd<ChartDocument, SheetDocument, ChartDocumentWriter, ChartDocumentReader> (
				WidgetXDocumentWriter<ChartDocument>.XmlRoot);

			// These chart and map widgets share one generic writer and reader; each XML root is a
			// literal equal to the type name.
			RegisterWidgetStd<BasicChartDocument, SheetDocument, GenericWidgetDocumentWriter, GenericWidgetDocumentReader> (
				"BasicChartDocument");
			RegisterWidgetStd<PieChartDocument, SheetDocument, GenericWidgetDocumentWriter, GenericWidgetDocumentReader> (
				"PieChartDocument");
			RegisterWidgetStd<RangeChartDocument, SheetDocument, GenericWidgetDocumentWriter, GenericWidgetDocumentReader> (
				"RangeChartDocument");
			RegisterWidgetStd<PolyMapDocument, SheetDocument, GenericWidgetDocumentWriter, GenericWidgetDocumentReader> (
				"PolyMapDocument");
			RegisterWidgetStd<ScatterMapDocument, SheetDocument, GenericWidgetDocumentWriter, GenericWidgetDocumentReader> (
				"ScatterMapDocument");
			RegisterWidgetStd<ScatterChartDocument, SheetDocument, GenericWidgetDocumentWriter, GenericWidgetDocumentReader> (
				"ScatterChartDocument");

			RegisterWidgetStd<ActionDocument, SheetDocument, ActionDocumentWriter, ActionDocumentReader> (
				WidgetXDocumentWriter<ActionDocument>.XmlRoot);

			RegisterWidgetStd<ImgDocument, SheetDocument, ImgDocumentWriter, ImgDocumentReader> (
				WidgetXDocumentWriter<ImgDocument>.XmlRoot);
		}

		/// <summary>
		/// One entry per registered widget that declares data panels, each holding its doctype
		/// short name and its ordered panel list.
		/// </summary>
		static arr _widgets = new arr ();
		/// <summary>
		/// Guards only the once-only check in RegisterHierarchy; the lookup methods read without
		/// it.
		/// </summary>
		static object _lock = new object ();

		/// <summary>
		/// Maps each lower-cased short name, such as "pivot", to the widget type registered under
		/// it.
		/// </summary>
		static Dictionary<string, Type> _fromDynamic = new Dictionary<string, Type> ();
		/// <summary>
		/// Resolves a short name to its widget type. The input is lower-cased before lookup, so
		/// matching ignores case.
		/// </summary>
		public static Type GetWidgetType (string dynamicTypeName)
		{
			// Null or empty names return null without touching the dictionary.
			if (string.IsNullOrEmpty (dynamicTypeName))
				return null;

			Type t;
			// On a miss TryGetValue leaves t as null, so unknown names also return null. For
			// example, "Pivot" becomes "pivot" and yields the type registered as PivotDocument.
			_fromDynamic.TryGetValue (dynamicTypeName.ToLower (), out t);
			return t;
		}

		public static obj GetDynamicWidgetsManifests ()
		{
			// Returns the result of Clone rather than the static _widgets itself.
			return ((obj) _widgets).Clone ();
		}

		/// <summary>
		/// Registers one widget: derives its short name, records its data panels if any, maps the
		/// name to the type, and registers the manifest with the given writer, reader and XML root.
		/// </summary>
		static void RegisterWidgetStd<TWidget, TPage, TWriter, TReader> (string xmlRoot)
			where TWidget : WidgetDocumentX
			where TPage : PageDocument
		{
			Type widgetType = typeof (TWidget);

			// Short name is the lower-cased type name cut at the first "document". For example,
			// "PieChartDocument" becomes "piechartdocument"; IndexOf gives 8, so the name is
			// "piechart".
			string dynamicTypeName = widgetType.Name.ToLower ();
			// A type name without "document" makes IndexOf return -1, and Substring then throws
			// ArgumentOutOfRangeException.
			dynamicTypeName = dynamicTypeName.Substring (0, dynamicTypeName.IndexOf ("document"));

			// Inherited attributes are included (the third argument is true) and sorted by Index,
			// which sets the order of the panels list.
			DataPanelAttribute[] dataPanels = ((DataPanelAttribute[]) Attribute.GetCustomAttributes (widgetType, typeof (DataPanelAttribute), true))
				.OrderBy (att => att.Index)
				.ToArray ();

			// Widgets with no data panels get no _widgets entry but are still added to
			// _fromDynamic below.
			if (dataPanels.Length > 0) {
				arr panels = new arr ();
				foreach (var panel in dataPanels) {
					obj panelData = new obj ();
					panelData.Set ("id", panel.ID);
					// Optional keys are written only when they differ from their default: a
					// non-empty group, a type other than none, and item limits above zero.
					if (!string.IsNullOrEmpty (panel.Group))
						panelData.Set ("group", panel.Group);
					if (panel.UalType != DynamicUal.types.none)
						panelData.Set ("ualtype", panel.UalType.ToString ());
					if (panel.DataType != DynamicUal.datatypes.none)
						panelData.Set ("datatype", panel.DataType.ToString ());
					if (panel.MinItems > 0)
						panelData.Set ("minItems", panel.MinItems);
					if (panel.MaxItems > 0)
						panelData.Set ("maxItems", panel.MaxItems);

					panels.Add (panelData);
				}

				// The entry has the shape { doctype: short name, panels: [...] }.
				_widgets.Add (new obj ().Set ("doctype", dynamicTypeName).Set ("panels", panels));
			}
			// Every widget reaches this line, with or without panels. A short name that repeats
			// throws ArgumentException, after any _widgets entry was already added.
			_fromDynamic.Add (dynamicTypeName, widgetType);

			HierarchyFactory.Register (new LmntManifest {
				Element = widgetType,
				Page = typeof (TPage),
				Writer = typeof (TWriter),
				Reader = typeof (TReader),
				XmlRoot = xmlRoot,
			});
		}
		static void RegisterWidgetStd<TWidget, TPage> ()
			where TWidget : WidgetDocumentX
			where TPage : PageDocument
		{
			// Shorthand for widgets that use the generic WidgetX writer and reader for their own
			// type, and that writer's XML root.
			RegisterWidgetStd<TWidget, TPage, WidgetXDocumentWriter<TWidget>, WidgetXDocumentReader<TWidget>> (WidgetXDocumentWriter<TWidget>.XmlRoot);
		}

		/// <summary>
		/// Registers the fixed document types. Each manifest lists its element, page, writer and
		/// reader types, its XML root, an empty string and true, plus any appearances (visual type,
		/// an integer, a display name, a size and an optional embedded icon).
		/// </summary>
		static void RegisterHierarchy_PSM ()
		{
			// Slicer and edge documents are registered under QuestionDocument pages; every later
			// manifest in this method uses SheetDocument.
			LmntManifest manifest = new LmntManifest (typeof (SlicerDocument), typeof (QuestionDocument), typeof (SlicerDocumentWriter), typeof (SlicerDocumentReader), "SlicerDocument", string.Empty, true);
			// Size.Empty is passed where no default size is given; later appearances pass explicit
			// sizes.
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 0, "Slicer", Size.Empty));
			HierarchyFactory.Register (manifest);

			// The edge document gets a manifest but no appearance.
			manifest = new LmntManifest (typeof (EdgeDocument), typeof (QuestionDocument), typeof (EdgeDocumentWriter), typeof (EdgeDocumentReader), "EdgeDocument", string.Empty, true);
			HierarchyFactory.Register (manifest);

			// Grid and Pivot both load the same pivot icon resource.
			manifest = new LmntManifest (typeof (GridDocument), typeof (SheetDocument), typeof (GridDocumentWriter), typeof (GridDocumentReader), "Grid", string.Empty, true);
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 0, "Grid", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.pivot.png")));
			HierarchyFactory.Register (manifest);

			// The fully qualified type names pick the LanveRel.InformationSharing.Documents pivot
			// and chart types, registered under the roots "Pivot" and "Chart".
			manifest = new LmntManifest (typeof (LanveRel.InformationSharing.Documents.PivotDocument), typeof (SheetDocument), typeof (PivotDocumentWriter), typeof (PivotDocumentReader), "Pivot", string.Empty, true);
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 0, "Pivot", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.pivot.png")));
			HierarchyFactory.Register (manifest);

			manifest = new LmntManifest (typeof (LanveRel.InformationSharing.Documents.ChartDocument), typeof (SheetDocument), typeof (ChartDocumentWriter), typeof (ChartDocumentReader), "Chart", string.Empty, true);
			// One appearance is added per chart style. The integer passed with each is not in the
			// order of the calls, so it is not the position of the appearance in the list.
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 5, "Column", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_column.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 1, "Bar", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_bar.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 0, "Area", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_area.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 12, "Line", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_line.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 13, "Pie", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_pie.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 3, "Bubble", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_bubble.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 6, "Doughnut", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_doughnut.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 14, "Point", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_point.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 22, "Spline", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_spline.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 23, "Spline Area", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_spline_area.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 31, "Step Line", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_stepline.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 25, "Stacked Area", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_stacked_area.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 26, "Stacked Area 100", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_stacked_area_100.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 27, "Stacked Bar", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_stacked_bar.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 28, "Stacked Bar 100", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_stacked_bar_100.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 29, "Stacked Column", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_stacked_column.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 30, "Stacked Column 100", Size.Empty, ResourceExtractor.GetImage ("Widgets.Icons.chart_stacked_column_100.png")));
			HierarchyFactory.Register (manifest);

			manifest = new LmntManifest (typeof (IndicatorDocument), typeof (SheetDocument), typeof (IndicatorDocumentWriter), typeof (IndicatorDocumentReader), "IndicatorDocument", string.Empty, true);
			// Indicator appearances carry explicit sizes, unlike the chart ones.
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 0, "Round Scale",
				new Size (176, 201),
				ResourceExtractor.GetImage ("Widgets.Icons.indicator_round_scale.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 3, "Round Numeric",
				new Size (152, 177),
				ResourceExtractor.GetImage ("Widgets.Icons.indicator_round_numeric.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 1, "Scale",
				new Size (200, 70),
				ResourceExtractor.GetImage ("Widgets.Icons.indicator_rect_scale.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 6, "Numeric",
				new Size (152, 49),
				ResourceExtractor.GetImage ("Widgets.Icons.indicator_rect_numeric.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 5, "Light",
				new Size (100, 125),
				ResourceExtractor.GetImage ("Widgets.Icons.indicator_light.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 4, "Traffic Light",
				new Size (48, 169),
				ResourceExtractor.GetImage ("Widgets.Icons.indicator_trafficlight.png")));
			HierarchyFactory.Register (manifest);

			manifest = new LmntManifest (typeof (TextButtonDocument), typeof (SheetDocument), typeof (TextButtonDocumentWriter), typeof (TextButtonDocumentReader), "TextButtonDocument", string.Empty, true);
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 0, "Button", new Size (104, 26), ResourceExtractor.GetImage ("Widgets.Icons.button.png")));
			HierarchyFactory.Register (manifest);

			manifest = new LmntManifest (typeof (RTBElementDocument), typeof (SheetDocument), typeof (RTBElementDocumentWriter), typeof (RTBElementDocumentReader), "RTBElement", string.Empty, true);
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 0, "Text Box", new Size (160, 32), ResourceExtractor.GetImage ("Widgets.Icons.richedit.png")));
			HierarchyFactory.Register (manifest);

			manifest = new LmntManifest (typeof (ImageDocument), typeof (SheetDocument), typeof (ImageDocumentWriter), typeof (ImageDocumentReader), "ImageDocument", string.Empty, true);
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 0, "Image", new Size (164, 164), ResourceExtractor.GetImage ("Widgets.Icons.image.png")));
			HierarchyFactory.Register (manifest);

			manifest = new LmntManifest (typeof (RectangleDocument), typeof (SheetDocument), typeof (RectangleDocumentWriter), typeof (RectangleDocumentReader), "RectangleDocument", string.Empty, true);
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 0, "Panel", new Size (296, 296), ResourceExtractor.GetImage ("Widgets.Icons.panel.png")));
			HierarchyFactory.Register (manifest);

			manifest = new LmntManifest (typeof (DateTimeDocument), typeof (SheetDocument), typeof (DateTimeDocumentWriter), typeof (DateTimeDocumentReader), "DateTimeDocument", string.Empty, true);
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 0, "Calendar", new Size (200, 176), ResourceExtractor.GetImage ("Widgets.Icons.calendar.png")));
			HierarchyFactory.Register (manifest);

			manifest = new LmntManifest (typeof (DateComboDocument), typeof (SheetDocument), typeof (DateComboBoxDocumentWriter), typeof (DateComboBoxDocumentReader), "DateComboBoxDocument", string.Empty, true);
			// One manifest gets two appearances, the date picker and the range picker, passed the
			// integers 1 and 2.
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 1, "Date Picker", new Size (200, 26), ResourceExtractor.GetImage ("Widgets.Icons.dropdown_date.png")));
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 2, "Date Range Picker", new Size (200, 26), ResourceExtractor.GetImage ("Widgets.Icons.dropdown_daterange.png")));
			HierarchyFactory.Register (manifest);

			manifest = new LmntManifest (typeof (MembersComboBoxDocument), typeof (SheetDocument), typeof (MembersComboBoxDocumentWriter), typeof (MembersComboBoxDocumentReader), "ComboBoxDocument", string.Empty, true);
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 0, "Members Picker", new Size (200, 26), ResourceExtractor.GetImage ("Widgets.Icons.dropdown_members.png")));
			HierarchyFactory.Register (manifest);

			manifest = new LmntManifest (typeof (TextSearchDocument), typeof (SheetDocument), typeof (TextSearchDocumentWriter), typeof (TextSearchDocumentReader), "TextSearchDoc", string.Empty, true);
			manifest.AddAppearance (new LmntVisualManifest (typeof (DefaultElementVisual), 0, "Input Member Search Box", new Size (200, 26), ResourceExtractor.GetImage ("Widgets.Icons.textsearch.png")));
			HierarchyFactory.Register (manifest);

			// The XML root comes from the document type's own XmlRoot constant instead of a
			// literal.
			manifest = new LmntManifest (typeof (LanveRel.InformationSharing.Documents.Widgets.MembersListDocument), typeof (SheetDocument), typeof (MembersListDocumentWriter), typeof (MembersListDocumentReader), LanveRel.InformationSharing.Documents.Widgets.MembersListDocument.XmlRoot, string.Empty, true);
			// The only manifest here whose appearance uses a ListView visual instead of
			// DefaultElementVisual; it loads the same icon as the text search box.
			manifest.AddAppearance (new LmntVisualManifest (typeof (LanveRel.InformationSharing.CanvasViews.Sheet.ListView), 0, "list", new Size (200, 26), ResourceExtractor.GetImage ("Widgets.Icons.textsearch.png")));
			HierarchyFactory.Register (manifest);
		}
	}
}
