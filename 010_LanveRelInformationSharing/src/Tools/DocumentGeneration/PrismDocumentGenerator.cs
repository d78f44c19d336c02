/*
 * Builds a sample dashboard inside the active Prism document from an embedded XML template and
 * fills it with widgets bound to dimensions and measures picked at random from the data source
 * given to the constructor. Generate reads the template through a SheetDocumentReader, and
 * CreateDashboardA then adds a combo box, a pivot and three speedometer indicators, each created
 * by an "AddElement" context command with undo turned off, and ends with a refresh command. The
 * pivot and chart builders fill their column and row panels through a "BatchUpdateWidgetData"
 * command, connecting the data source synchronously first if it is not connected. _dimensionsIndex
 * is the shared state: each dimension handed out is recorded there, so no dimension is reused
 * within one Generate call. Measures come from the first level of the first measure dimension when
 * AbacusData is null, and from the data source's calculations otherwise.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using LanveRel.GridServices;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Resources.UI;

namespace LanveRel.InformationSharing.Tools.DocumentGeneration
{
    public class PrismDocumentGenerator
    {
        public PrismDocument Generate()
        {
            // Clearing the used-dimension list lets each run pick dimensions afresh; without it
            // repeated runs would exhaust the user dimensions and GetRandomDimension would return
            // null.
            _dimensionsIndex.Clear();
            // The target is the active environment's current document (see CreateNewEnv), and
            // Loading is raised only while the reader is being constructed.
            var env = this.CreateNewEnv();
            env.Loading = true;
            var doc = new SheetDocumentReader("template", ApplicationInstance.Instance.ActiveEnvironment, env, false);
            env.Loading = false;
            Stream stream = null;
            SheetDocument sdoc = null;
            try
            {
                // Load dashboard template
                Assembly executingAssembly = Assembly.GetCallingAssembly();
                TextReader reader = new StreamReader(executingAssembly.GetManifestResourceStream("LanveRel.InformationSharing.Templates.Template1.xml"));
                string content = reader.ReadToEnd();
                reader.Close();
                // Casting through object forces the created document to SheetDocument, so a reader
                // that returns any other type ends with InvalidCastException.
                sdoc = (SheetDocument)(object)doc.CreateDocument(content);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            // Widgets are placed on the sheet built from the template, not on a newly created
            // sheet.
            CreateDashboardA(sdoc);

            // The same active document that received the widgets is activated and returned.
            env.Activate();
            return env;
        }

        /// <summary>
        /// Returns the active environment's current document; the as-cast yields null when that
        /// document is not a PrismDocument, and Generate then fails on its first use of env.
        /// </summary>
        private PrismDocument CreateNewEnv()
        {
            var env = ApplicationInstance.Instance.ActiveEnvironment;
            var newDoc = env.IntelliContext.ActiveEnvDocument as PrismDocument;
            return newDoc;
        }

        private void CreateDashboardA(SheetDocument sdoc)
        {
            // These picks discard their results, but the two dimension calls still record two
            // indexes in _dimensionsIndex, so the combo and pivot later receive dimensions other
            // than those two.
            GetRandomDimension();
            GetRandomDimension();
            GetRandomMeasure();

            // The combo and pivot share x = 40, and the three speedometers are stacked at x = 420,
            // 50 pixels apart on y.
            AddCombo(new Point(40, 200), sdoc);
            AddPivot(new Point(40, 230), sdoc);

            AddIndicator(PrismIndicatorTypes.Speedometer, new Point(420, 420), sdoc);
            AddIndicator(PrismIndicatorTypes.Speedometer, new Point(420, 470), sdoc);
            AddIndicator(PrismIndicatorTypes.Speedometer, new Point(420, 520), sdoc);

            // The refresh is issued through the sheet after every widget has been added, so it
            // covers all of them at once.
            sdoc.CreateContextCommand("IntelliApp_RefreshElement").Execute();
        }

        /// <summary>
        /// Puts all members of one random dimension on the columns panel and one random measure on
        /// the rows panel, with a fixed initial size of 200 by 200.
        /// </summary>
        private PivotDocument AddPivot(Point location, SheetDocument sdoc)
        {
            var dim = GetRandomDimension();
            var mem = GetRandomMeasure();
            var command1 = sdoc.CreateContextCommand("AddElement") as AddElementCommand;
            command1.SupportUndo = false;
            command1.InitSize = new Size(200, 200);
            // The middle argument is 0 here, whereas AddIndicator passes its indicator type cast
            // to int in this position.
            command1.Execute(HierarchyFactory.GetManifest(typeof (PivotDocument)), 0, location);

            var widget = command1.NewDocument as IWidget;
            var updateWidget = (widget as PivotDocument).CreateContextCommand("BatchUpdateWidgetData") as BatchUpdateWidgetDataCommand;
            updateWidget.SupportUndo = false;

            // Panels are built in the order columns, rows, slicers, options; the slicers and
            // options panels are sent empty.
            var widgetPanels = new WidgetPanel[4];
            widgetPanels[0] = new WidgetPanel(PanelType.COLUMNS);
            widgetPanels[1] = new WidgetPanel(PanelType.ROWS);
            widgetPanels[2] = new WidgetPanel(PanelType.SLICERS);
            widgetPanels[3] = new WidgetPanel(PanelType.OPTIONS);

            widgetPanels[0].AddSet(new AllMemberSet(dim));
            widgetPanels[1].AddSet(new Set(MemberSlicer.CreateFromMember(mem)));

            // The source is connected synchronously only when needed, so that Datasource.DID
            // refers to a connected source when the batch update runs.
            if (Datasource.IsConnected == false)
            {
                Datasource.ConnectSynch(true, sdoc.GetEnvironment());
            }

            updateWidget.Execute(widgetPanels, Datasource.DID);
            return widget as PivotDocument;
        }

        /// <summary>
        /// Follows the same steps as AddPivot for a chart, passing 13 as the middle argument and
        /// setting no initial size.
        /// </summary>
        private ChartDocument AddChart(Point location, SheetDocument sdoc)
        {
            var dim = GetRandomDimension();
            var mem = GetRandomMeasure();
            var command1 = sdoc.CreateContextCommand("AddElement") as AddElementCommand;
            command1.SupportUndo = false;
            command1.Execute(HierarchyFactory.GetManifest(typeof(ChartDocument)), 13, location);

            var widget = command1.NewDocument as IWidget;
            var updateWidget = (widget as ChartDocument).CreateContextCommand("BatchUpdateWidgetData") as BatchUpdateWidgetDataCommand;
            updateWidget.SupportUndo = false;

            var widgetPanels = new WidgetPanel[4];
            widgetPanels[0] = new WidgetPanel(PanelType.COLUMNS);
            widgetPanels[1] = new WidgetPanel(PanelType.ROWS);
            widgetPanels[2] = new WidgetPanel(PanelType.SLICERS);
            widgetPanels[3] = new WidgetPanel(PanelType.OPTIONS);

            widgetPanels[0].AddSet(new AllMemberSet(dim));
            widgetPanels[1].AddSet(new Set(MemberSlicer.CreateFromMember(mem)));

            if (Datasource.IsConnected == false)
            {
                Datasource.ConnectSynch(true, sdoc.GetEnvironment());
            }

            updateWidget.Execute(widgetPanels, Datasource.DID);
            return widget as ChartDocument;
        }

        /// <summary>
        /// Unlike the pivot, the combo gets its member set by direct assignment after creation
        /// rather than through a batch update command.
        /// </summary>
        private MembersComboBoxDocument AddCombo(Point location, SheetDocument sdoc)
        {
            var command1 = sdoc.CreateContextCommand("AddElement") as AddElementCommand;
            command1.SupportUndo = false;
            command1.Execute(HierarchyFactory.GetManifest(typeof (MembersComboBoxDocument)), 0, location);
            var widget = command1.NewDocument as IWidget;
            (widget as MembersComboBoxDocument).Set = new AllMemberSet(GetRandomDimension());
            return widget as MembersComboBoxDocument;
        }

        /// <summary>
        /// Creates a combo box without assigning a member set; the dimension pick still reserves an
        /// entry in _dimensionsIndex.
        /// </summary>
        private MembersComboBoxDocument AddTopCombo(Point location, SheetDocument sdoc)
        {
            var dim = GetRandomDimension();
            var command1 = sdoc.CreateContextCommand("AddElement") as AddElementCommand;
            command1.SupportUndo = false;
            command1.Execute(HierarchyFactory.GetManifest(typeof (MembersComboBoxDocument)), 0, location);
            var widget = command1.NewDocument as IWidget;
            return widget as MembersComboBoxDocument;
        }

        /// <summary>
        /// The indicator type enum is cast to int and passed as the element variant argument, and
        /// the indicator's set holds one random measure.
        /// </summary>
        private IndicatorDocument AddIndicator(PrismIndicatorTypes type, Point location, SheetDocument sdoc)
        {
            var mem = GetRandomMeasure();
            var command1 = sdoc.CreateContextCommand("AddElement") as AddElementCommand;
            command1.SupportUndo = false;
            command1.Execute(HierarchyFactory.GetManifest(typeof (IndicatorDocument)), (int)type, location);
            var document = command1.NewDocument as IndicatorDocument;
            document.Set = new Set(MemberSlicer.CreateFromMember(mem));
            return document;
        }

        private void AttachWidgetToWidget(string inputId, string outputId, SheetDocument sdoc)
        {
           
        }

        private void CreateDashboardB(SheetDocument sdoc)
        {
           
        }

        private void CreateDashboardC(SheetDocument sdoc)
        {
            
        }

        /// <summary>
        /// Random.Next(n - 1) yields 0 to n - 2, so with 5 members only indexes 0 to 3 can be
        /// returned; with 1 member Next(0) returns 0, and with 0 members Next(-1) throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private IMember GetRandomMeasure()
        {
            if (Datasource.AbacusData == null)
            {

                var ran2 = new Random();
                var index = ran2.Next(Datasource.DataSource.MeasureDimensions[0].Levels[0].Members.Count - 1);
                return Datasource.DataSource.MeasureDimensions[0].Levels[0].Members[index];
            }
            else
            {
                var ran = new Random();
                var calcs = Datasource.GetCalculations();
                // The index is drawn from one enumeration of the calculations, and the element is
                // then taken from a second GetCalculations call.
                var index = ran.Next(calcs.Count() - 1);
                return Datasource.GetCalculations().ElementAt(index);
            }
        }

        /// <summary>
        /// Indexes into Datasource.DataSource.Dimensions that have been handed out since Generate
        /// last cleared the list; every widget builder shares it.
        /// </summary>
        private List<int> _dimensionsIndex = new List<int>();

        /// <summary>
        /// Retries until it finds an unused User-type dimension, recording its index so each
        /// dimension is handed out once per Generate run. As with measures the last dimension is
        /// never chosen, and if no unused User dimension remains among the others it returns null.
        /// </summary>
        private IDimension GetRandomDimension()
        {
            int index = -1;
            // Checks indexes 0 to Count - 2 (at least index 0, because of Math.Max) for an unused
            // User dimension before looping, because without a candidate the retry loop below
            // would never end; with 4 dimensions, indexes 0, 1 and 2 are checked.
            if (!Enumerable.Range(0, Math.Max(1, Datasource.DataSource.Dimensions.Count - 1)).Any(i =>
                !_dimensionsIndex.Contains(i) && Datasource.DataSource.Dimensions[i].DimensionType == DimensionTypes.User))
                return null;
            while (index == -1)
            {
                var ran = new Random();
                // Next(Count - 1) draws from the same range of indexes that the check above
                // scanned.
                index = ran.Next(Datasource.DataSource.Dimensions.Count - 1);
                // Both a used index and a non-User dimension reset index to -1, which sends the
                // loop around for another draw.
                if (_dimensionsIndex.Contains(index))
                    index = -1;
                else if (Datasource.DataSource.Dimensions[index].DimensionType == DimensionTypes.User)
                {
                    _dimensionsIndex.Add(index);
                    return Datasource.DataSource.Dimensions[index];
                }
                else
                {
                    index = -1;
                }

            }

            return null;
        }

        public PrismDocumentGenerator(DataSourceDocument dsdoc)
        {
            // A null data source is rejected here, because every dimension and measure pick reads
            // through Datasource.
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            this.Datasource = dsdoc;
        }

        public DataSourceDocument Datasource { get; private set; }

        /// <summary>
        /// Creates a fresh NewFile environment, builds a PrismDocument from the template registered
        /// under that type name, titles it "Demo", attaches one sheet with a generated title and
        /// makes that sheet the context; Loading stays raised while the sheet is attached.
        /// </summary>
        private SheetDocument CreateNewSheet()
        {
            var env = ApplicationInstance.Instance.CreateEnvironment(PrismEnvironmentType.NewFile);
            var newDoc = env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate).ToString()).CreateDocument() as PrismDocument;
            newDoc.Loading = true;
            newDoc.Title = "Demo";
            env.RDT.AddDocument(newDoc);

            env.GetEnvironmentWindow().UpdateTitle(newDoc);

            var sdoc = new SheetDocument(TitleGeneratorFactory.GenerateNewTitle(newDoc.Children, DocumentHeirarchy.Sheet), newDoc);
            newDoc.Loading = false;
            newDoc.UpdateContext(new string[] { sdoc.DID });

            env.Activate();
            return sdoc;
        }
    }

}
