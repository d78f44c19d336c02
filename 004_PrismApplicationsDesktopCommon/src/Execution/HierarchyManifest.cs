/*
 * Sets up the application's static registries at startup. It configures the defaults for document
 * opening, installs a deferred loader for icon packs, hands UAL provider registration to
 * ProvidersService, and registers the document hierarchy. RegisterHierarchy first tells
 * HierarchyFactory which WinForms visual types to use. It then registers one LmntManifest per
 * document type, pairing the document with its writer, reader and registered name, plus any
 * appearances that give a view, an integer variant, a display name, an initial size and an icon.
 * None of the public methods calls another, so the host chooses when and in what order each runs.
 */
using Prism.Applications.Desktop.Common.AppWindow.MainView;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.CanvasViews.Sheet.DateTime;
using LanveRel.InformationSharing.CanvasViews.Sheet.Image;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Views;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Common.Resources;
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Prism.Applications.Desktop.Common.Execution
{
    /// <summary>
    /// Hierarchy manifest of the application level.
    /// </summary>
    public static class HierarchyManifest
    {
        /// <summary>
        /// The visualization widgets initial size.
        /// </summary>
        public static readonly Size Size_VisuzliationWidgets = new Size(424, 264);

        /// <summary>
        /// Registers the commands defaults.
        /// </summary>
        public static void RegisterCommandsDefaults()
        {
            // These are static members, so the settings apply to every OpenPrismDocumentCommand
            // run after this point, not just to one instance.
            OpenPrismDocumentCommand.IsCachingDocuments = true;
            OpenPrismDocumentCommand.IsRegisteringRecentFiles = true;
            // The nested WinformsUIHandler becomes the UI handler for open commands that are not
            // given their own handler.
            OpenPrismDocumentCommand.DefaultUIHandler = new OpenPrismDocumentCommand.WinformsUIHandler();
        }

        /// <summary>
        /// Registers the icon packs.
        /// </summary>
        public static void RegisterIconPacks()
        {
            // The method is assigned, not called, so no XML is read here; InitIconPacks runs only
            // when IconPacks invokes its Initializer.
            IconPacks.Initializer = InitIconPacks;
        }

        /// <summary>
        /// Loads the icon-pack description from an XML resource embedded in this assembly and
        /// passes its root element to IconPacks.AddPacks.
        /// </summary>
        private static void InitIconPacks()
        {
            // The name must match the full manifest resource name, which includes the default
            // namespace and folder path; GetManifestResourceStream returns null when no resource
            // has that name. The two using blocks dispose the reader first, then the stream.
            using (Stream stream = typeof(HierarchyManifest).Assembly.GetManifestResourceStream("Prism.Applications.Desktop.Common.Resources.images.DataFormatting.IconPacks.IconPacks.xml"))
            using (XmlReader reader = stream.CreateXmlReader())
            {
                // XElement.Load reads the whole document into memory, so AddPacks works on the
                // tree and does not depend on the stream staying open.
                XElement filesXml = XElement.Load(reader);

                IconPacks.AddPacks(filesXml);
            }
        }

        /// <summary>
        /// Registers the UAL providers.
        /// </summary>
        public static void RegisterUalProviders()
        {
            // Provider registration is left entirely to ProvidersService; this method adds nothing
            // of its own.
            LanveRel.InformationSourceManager.ProvidersService.RegisterProviders();
        }

        /// <summary>
        /// Registers the hierarchy.
        /// </summary>
        public static void RegisterHierarchy()
        {
            // One variable is reused for every manifest, so each manifest must be passed to
            // HierarchyFactory.Register before the variable is reassigned, or that manifest is
            // dropped.
            LmntManifest manifest;

            // slicer
            HierarchyFactory.SetSheetVisual(typeof(SheetDocumentWinformsVisual));
            // Like the sheet visual above, these calls pass Type objects, not instances, for
            // question documents, Prism documents and the default element host.
            HierarchyFactory.SetQuestionVisual(typeof(QuestionDocumentWinformsVisual));
            HierarchyFactory.SetPrismDocumentVisual(typeof(PrismDocumentWinformsVisual));
            HierarchyFactory.SetDefaultElementVisualHost(typeof(WinformsWpfElementVisualHost));

            // Slicer and edge manifests pass QuestionDocument as their second type, while every
            // widget manifest below passes SheetDocument.
            manifest = new LmntManifest(typeof(SlicerDocument), typeof(QuestionDocument), typeof(SlicerDocumentWriter), typeof(SlicerDocumentReader), "SlicerDocument");
            // The slicer appearance uses Size.Empty, unlike the widget appearances, which all give
            // a concrete initial size.
            manifest.AddAppearance(new LmntVisualManifest(typeof(SlicerElementView), 0, "Slicer", Size.Empty));
            HierarchyFactory.Register(manifest);

            // The edge document is registered with no appearance at all.
            manifest = new LmntManifest(typeof(EdgeDocument), typeof(QuestionDocument), typeof(EdgeDocumentWriter), typeof(EdgeDocumentReader), "EdgeDocument");
            HierarchyFactory.Register(manifest);

            // Dashboard

            // grid
            manifest = new LmntManifest(typeof(GridDocument), typeof(SheetDocument), typeof(GridDocumentWriter), typeof(GridDocumentReader), "Grid");
            // Grid and Pivot share GridView, the default widget size and the pivot.png icon. They
            // differ in document type, reader and writer, and registered name, and only Pivot
            // passes da: true.
            manifest.AddAppearance(new LmntVisualManifest(typeof(GridView), 0, "Grid", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.pivot.png")));
            HierarchyFactory.Register(manifest);

            // pivot
            manifest = new LmntManifest(typeof(PivotDocument), typeof(SheetDocument), typeof(PivotDocumentWriter), typeof(PivotDocumentReader), "Pivot", da: true);
            manifest.AddAppearance(new LmntVisualManifest(typeof(GridView), 0, "Pivot", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.pivot.png")));
            HierarchyFactory.Register(manifest);

            // charts
            manifest = new LmntManifest(typeof(ChartDocument), typeof(SheetDocument), typeof(ChartDocumentWriter), typeof(ChartDocumentReader), "Chart", da: true);
            // Every chart appearance uses ChartView and the shared 424x264 size. Only the integer
            // variant, display name and icon differ, so 17 chart variants hang off one
            // ChartDocument manifest.
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 5, "Column", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_column.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 1, "Bar", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_bar.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 0, "Area", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_area.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 12, "Line", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_line.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 13, "Pie", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_pie.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 3, "Bubble", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_bubble.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 6, "Doughnut", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_doughnut.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 14, "Point", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_point.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 22, "Spline", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_spline.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 23, "Spline Area", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_spline_area.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 31, "Step Line", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_stepline.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 25, "Stacked Area", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_stacked_area.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 26, "Stacked Area 100", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_stacked_area_100.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 27, "Stacked Bar", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_stacked_bar.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 28, "Stacked Bar 100", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_stacked_bar_100.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 29, "Stacked Column", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_stacked_column.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 30, "Stacked Column 100", Size_VisuzliationWidgets, ResourceExtractor.GetImage("Widgets.Icons.chart_stacked_column_100.png")));

            // Registration happens only after all 17 appearances have been added to the manifest.
            HierarchyFactory.Register(manifest);

            // indicators
            manifest = new LmntManifest(typeof(IndicatorDocument), typeof(SheetDocument), typeof(IndicatorDocumentWriter), typeof(IndicatorDocumentReader), "IndicatorDocument", da: true);
            // Each indicator appearance has its own size, for example 176x201 for Round Scale
            // against 48x169 for Traffic Light, instead of the shared widget size.
            manifest.AddAppearance(new LmntVisualManifest(typeof(IndicatorView), 0, "Round Scale", new Size(176, 201), ResourceExtractor.GetImage("Widgets.Icons.indicator_round_scale.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(IndicatorView), 3, "Round Numeric", new Size(152, 177), ResourceExtractor.GetImage("Widgets.Icons.indicator_round_numeric.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(IndicatorView), 1, "Scale", new Size(200, 70), ResourceExtractor.GetImage("Widgets.Icons.indicator_rect_scale.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(IndicatorView), 6, "Numeric", new Size(184, 64), ResourceExtractor.GetImage("Widgets.Icons.indicator_rect_numeric.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(IndicatorView), 5, "Light", new Size(100, 125), ResourceExtractor.GetImage("Widgets.Icons.indicator_light.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(IndicatorView), 4, "Traffic Light", new Size(48, 169), ResourceExtractor.GetImage("Widgets.Icons.indicator_trafficlight.png")));
            HierarchyFactory.Register(manifest);

            // Textsearch
            manifest = new LmntManifest(typeof(TextSearchDocument), typeof(SheetDocument), typeof(TextSearchDocumentWriter), typeof(TextSearchDocumentReader), "TextSearchDoc", da: true);
            // The text search box, string box and numeric box all reuse the textsearch.png icon
            // and a 200x26 size.
            manifest.AddAppearance(new LmntVisualManifest(typeof(TextSearchView), 0, "Input Member Search Box", new Size(200, 26), ResourceExtractor.GetImage("Widgets.Icons.textsearch.png")));
            HierarchyFactory.Register(manifest);

            // Stringtextbox
            manifest = new LmntManifest(typeof(StringTextBoxDocument), typeof(SheetDocument), typeof(StringTextBoxDocumentWriter), typeof(StringTextboxDocumentReader), typeof(StringTextBoxDocument).Name, da: true);
            // The manifest above takes its registered name from
            // typeof(StringTextBoxDocument).Name, so renaming that class also changes the name
            // registered here.
            manifest.AddAppearance(new LmntVisualManifest(typeof(StringTextboxView), 0, "Input Text Box", new Size(200, 26), ResourceExtractor.GetImage("Widgets.Icons.textsearch.png")));
            HierarchyFactory.Register(manifest);

            // Numeric Textbox
            manifest = new LmntManifest(typeof(NumericTextBoxDocument), typeof(SheetDocument), typeof(NumericTextBoxDocumentWriter), typeof(NumericTextboxDocumentReader), typeof(NumericTextBoxDocument).Name, da: true);
            // Like the string text box, the registered name comes from the document class name.
            manifest.AddAppearance(new LmntVisualManifest(typeof(NumericTextboxView), 0, "Input Numeric Box", new Size(200, 26), ResourceExtractor.GetImage("Widgets.Icons.textsearch.png")));
            HierarchyFactory.Register(manifest);

            // button
            manifest = new LmntManifest(typeof(TextButtonDocument), typeof(SheetDocument), typeof(TextButtonDocumentWriter), typeof(TextButtonDocumentReader), "TextButtonDocument");
            // Like Grid, the button manifest omits da: true, so it uses whatever default
            // LmntManifest gives that parameter.
            manifest.AddAppearance(new LmntVisualManifest(typeof(TextButtonView), 0, "Button", new Size(104, 25), ResourceExtractor.GetImage("Widgets.Icons.button.png")));
            HierarchyFactory.Register(manifest);

            // textbox
            manifest = new LmntManifest(typeof(RTBElementDocument), typeof(SheetDocument), typeof(RTBElementDocumentWriter), typeof(RTBElementDocumentReader), "RTBElement", da: true);
            // The rich text box is registered under the name "RTBElement" and sized 160x32.
            manifest.AddAppearance(new LmntVisualManifest(typeof(RTBView), 0, "Text Box", new Size(160, 32), ResourceExtractor.GetImage("Widgets.Icons.richedit.png")));
            HierarchyFactory.Register(manifest);

            // image
            manifest = new LmntManifest(typeof(ImageDocument), typeof(SheetDocument), typeof(ImageDocumentWriter), typeof(ImageDocumentReader), "ImageDocument", da: true);
            // The image and panel widgets use square initial sizes, 164x164 and 296x296.
            manifest.AddAppearance(new LmntVisualManifest(typeof(ImageView), 0, "Image", new Size(164, 164), ResourceExtractor.GetImage("Widgets.Icons.image.png")));
            HierarchyFactory.Register(manifest);

            // panel
            manifest = new LmntManifest(typeof(RectangleDocument), typeof(SheetDocument), typeof(RectangleDocumentWriter), typeof(RectangleDocumentReader), "RectangleDocument", da: true);
            manifest.AddAppearance(new LmntVisualManifest(typeof(RectangleView), 0, "Panel", new Size(296, 296), ResourceExtractor.GetImage("Widgets.Icons.panel.png")));
            HierarchyFactory.Register(manifest);

            // calendar
            manifest = new LmntManifest(typeof(DateTimeDocument), typeof(SheetDocument), typeof(DateTimeDocumentWriter), typeof(DateTimeDocumentReader), "DateTimeDocument", da: true);
            // The calendar registers DateTimeView, which is imported from the Sheet.DateTime
            // namespace.
            manifest.AddAppearance(new LmntVisualManifest(typeof(DateTimeView), 0, "Calendar", new Size(200, 176), ResourceExtractor.GetImage("Widgets.Icons.calendar.png")));
            HierarchyFactory.Register(manifest);

            // dropdown date
            manifest = new LmntManifest(typeof(DateComboDocument), typeof(SheetDocument), typeof(DateComboBoxDocumentWriter), typeof(DateComboBoxDocumentReader), "DateComboBoxDocument", da: true);
            // Both date appearances share DateComboBoxView and a 200x26 size, and differ only by
            // integer variant 1 or 2, name and icon.
            manifest.AddAppearance(new LmntVisualManifest(typeof(DateComboBoxView), 1, "Date Picker", new Size(200, 26), ResourceExtractor.GetImage("Widgets.Icons.dropdown_date.png")));
            manifest.AddAppearance(new LmntVisualManifest(typeof(DateComboBoxView), 2, "Date Range Picker", new Size(200, 26), ResourceExtractor.GetImage("Widgets.Icons.dropdown_daterange.png")));
            HierarchyFactory.Register(manifest);

            // dropdown members
            manifest = new LmntManifest(typeof(MembersComboBoxDocument), typeof(SheetDocument), typeof(MembersComboBoxDocumentWriter), typeof(MembersComboBoxDocumentReader), "ComboBoxDocument", da: true);
            // The registered name "ComboBoxDocument" does not match the class name
            // MembersComboBoxDocument, and the reader and writer are matched under that registered
            // name.
            manifest.AddAppearance(new LmntVisualManifest(typeof(MembersComboBoxView), 0, "Members Picker", new Size(200, 26), ResourceExtractor.GetImage("Widgets.Icons.dropdown_members.png")));
            HierarchyFactory.Register(manifest);

            // list members
            manifest = new LmntManifest(typeof(MembersListDocument), typeof(SheetDocument), typeof(MembersListDocumentWriter), typeof(MembersListDocumentReader), MembersListDocument.XmlRoot, da: true);
            // The registered name is read from the MembersListDocument.XmlRoot constant instead of
            // a string literal.
            manifest.AddAppearance(new LmntVisualManifest(typeof(ListView), 0, "List", new Size(176, 281), ResourceExtractor.GetImage("Widgets.Icons.list.png")));
            HierarchyFactory.Register(manifest);

            // Calls a separate HierarchyManifest under the Service namespace, not this class, and
            // only after every widget manifest above has been registered.
            Service.HierarchyManifest.RegisterPrismServiceHierarchy();
        }
    }
}
