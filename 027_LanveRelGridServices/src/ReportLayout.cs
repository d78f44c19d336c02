/*
 * Builds and maintains the panel arrangement of a report body for one of three layout styles.
 * Setting Style runs SetLayoutStyle, which creates that style's panels and, for pivot, a
 * values-section template anchored to the rows and columns panels. RestartBodyLayout resets
 * visible panels and expands each template into values sections; GenerateNewBody moves the body
 * past the layout's anchor before restarting. Serialize picks a writer matching the style.
 */
using LanveRel.GridServices.Matrix;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices {
    public class ReportLayout : ReportLayoutElement {
        private Report report;
        private ReportSection initiateNewBodySection;
        ReportBody body = null;
        ReportLayoutStyle layoutStyle;
        public ReportLayout(Report report, ReportLayoutStyle style)
            : base() {
            this.report = report;
            this.body = new ReportBody(report);
            // The body must exist before Style is set, because the setter builds panels into it.
            this.Style = style;
        }
        public Report Report {
            get { return report; }
        }
        public ReportBody Body {
            get { return body; }
            set { body = value; }
        }
        public ReportSection InitiateNewBodySection {
            get { return this.initiateNewBodySection; }
            set { this.initiateNewBodySection = value; }
        }
        public ReportLayoutStyle Style {
            get { return this.layoutStyle; }
            set {
                this.layoutStyle = value;
                this.SetLayoutStyle();
            }
        }
        /// <summary>
        /// Returns the first panel containing the dimension, or null when none does.
        /// </summary>
        public ReportPanel FindPanelByDimension(Prism.Libraries.QuestionComposition.Data.IDimension dimension)
        {
            for (int i = 0; i < this.body.Panels.Count; i++)
                if ((this.body.Panels[i] as ReportPanel).ContainsDimensionality(dimension))
                    return this.body.Panels[i] as ReportPanel;
            return null;
        }

        public ReportPanel FindPanelFromSlicer(ISlicer slicer)
        {
            return FindPanelByDimension(slicer.Dimensionality);
        }

        /// <summary>
        /// Needs InitiateNewBodySection and the inherited anchor set. For a vertical body with an
        /// anchor at Y 10 and total height 40, the body's Y becomes 50; otherwise X is set from the
        /// anchor's X plus its total width.
        /// </summary>
        public void GenerateNewBody() {
            ReportLayoutElement panel = this.initiateNewBodySection.Parent as ReportLayoutElement;

            if (this.body.Direction == LayoutDirection.vertical)
                this.body.Location.Y = this.anchor.Location.Y + this.anchor.TotalHeight;
            else
                this.body.Location.X = this.anchor.Location.X + this.anchor.TotalWidth;

            this.RestartBodyLayout();
        }

        /// <summary>
        /// Resets the body to vertical first, so every style starts from the same direction.
        /// </summary>
        public void SetLayoutStyle() {
            this.body.Direction = LayoutDirection.vertical;
            switch (this.layoutStyle) {
                case ReportLayoutStyle.Pivot:
                    this.CreatePivotStyle();
                    break;
                case ReportLayoutStyle.ListBox:
                    this.CreateListBoxStyle();
                    break;
                case ReportLayoutStyle.Tabular:
                    this.CreateTabularStyle();
                    break;
            }
        }

        public void CreatePivotStyle() {
            ReportPanel rowsPanel = new ReportPanel(body, 1);
            rowsPanel.Direction = LayoutDirection.vertical;
            rowsPanel.Name = "rowsPanel1";
            rowsPanel.Width = 1;
            rowsPanel.Height = 1;
            rowsPanel.EmptyWidth = 100;
            rowsPanel.EmptyHeight = 200;

            ReportPanel columnsPanel = new ReportPanel(body, 2);
            columnsPanel.Direction = LayoutDirection.horizontal;
            columnsPanel.Name = "columnsPanel1";
            columnsPanel.Width = 1;
            columnsPanel.Height = 1;
            columnsPanel.EmptyWidth = 200;
            columnsPanel.EmptyHeight = 100;

            // The two panels anchor to each other: rows take their Y offset from the columns panel
            // and columns their X offset from the rows panel.
            rowsPanel.Offset.YAnchor = columnsPanel;
            columnsPanel.Offset.XAnchor = rowsPanel;

            ReportPanel valuesPanel = new ReportPanel(body);

            valuesPanel.Direction = LayoutDirection.vertical;
            valuesPanel.Offset.X = 0;
            valuesPanel.Offset.Y = 0;
            valuesPanel.Name = "valuesPanel1";

            // Template anchored to both panels; RestartBodyLayout crosses their sections to
            // produce the real values sections.
            ReportValuesSection ss = new ReportValuesSection(body);
            ss.VerticalAnchor = rowsPanel;
            ss.HorizontalAnchor = columnsPanel;
            ss.AnchorMode = AnchorModes.both;
            this.body.ValueSectionsTemplates.Add(ss);
            this.body.AddPanel(rowsPanel);
            this.body.AddPanel(columnsPanel);
        }

        /// <summary>
        /// A single vertical panel and no values-section template, so ValuesSections stays empty
        /// after a restart.
        /// </summary>
        public void CreateListBoxStyle() {
            ReportPanel listPanel = new ReportPanel(body, 0);
            listPanel.Direction = LayoutDirection.vertical;
            listPanel.Name = "listboxRows";
            listPanel.Width = 1;
            listPanel.Height = 1;
            listPanel.EmptyWidth = 100;
            listPanel.EmptyHeight = 200;
            //force single dimension in listbox templates
            listPanel.MaximumDimensionCount = 1;
            this.body.AddPanel(listPanel);

        }

        /// <summary>
        /// Like the list box style, one rows panel and no template, but with no dimension limit.
        /// </summary>
        public void CreateTabularStyle() {
            ReportPanel rowsPanel = new ReportPanel(body, 0);
            rowsPanel.Direction = LayoutDirection.vertical;
            rowsPanel.Name = "tableRows";
            rowsPanel.Width = 1;
            rowsPanel.Height = 1;
            rowsPanel.EmptyWidth = 100;
            rowsPanel.EmptyHeight = 200;
            this.body.AddPanel(rowsPanel);
        }

        /// <summary>
        /// Restarts only visible panels, then rebuilds ValuesSections from scratch. A template
        /// anchored both ways yields one section per pair of row and column sections: 3 sections in
        /// the rows panel and 2 in the columns panel give 6 values sections. Templates with another
        /// anchor mode yield nothing.
        /// </summary>
        internal void RestartBodyLayout() {
            ReportPanel currentDatasetPanel;
            for (int i = 0; i < this.body.Panels.Count; i++) {
                currentDatasetPanel = this.body.Panels[i] as ReportPanel;
                if (currentDatasetPanel.Visible)
                    currentDatasetPanel.RestartLayout();
            }

            // Clearing first keeps sections from earlier restarts from piling up.
            this.body.ValuesSections.Clear();
            for (int i = 0; i < this.body.ValueSectionsTemplates.Count; i++) {
                ReportValuesSection cVS = (this.body.ValueSectionsTemplates[i] as ReportValuesSection);
                if (cVS.AnchorMode == AnchorModes.both) {
                    for (int j = 0; j < (cVS.VerticalAnchor as ReportPanel).Sections.Count; j++) {
                        for (int k = 0; k < (cVS.HorizontalAnchor as ReportPanel).Sections.Count; k++) {
                            ReportValuesSection rS = new ReportValuesSection(this.body);
                            rS.VerticalAnchor = (cVS.VerticalAnchor as ReportPanel).Sections[j] as ReportSection;
                            rS.HorizontalAnchor = (cVS.HorizontalAnchor as ReportPanel).Sections[k] as ReportSection;
                            rS.AnchorMode = AnchorModes.both;
                            this.body.ValuesSections.Add(rS);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses a writer for the current style; any other style value falls back to the generic
        /// LayoutWriter.
        /// </summary>
        public string Serialize()
        {
            ILayoutWriter layoutSerializer = null;
            switch (layoutStyle)
            {
                case ReportLayoutStyle.Pivot: layoutSerializer = new PivotLayoutWriter(this); break;
                case ReportLayoutStyle.ListBox: layoutSerializer = new ListBoxLayoutWriter(this); break;
                case ReportLayoutStyle.Tabular: layoutSerializer = new TableLayoutWriter(this); break;
            }
            if (layoutSerializer == null)
                layoutSerializer = new LayoutWriter(this);
            return layoutSerializer.Serialize();
        }
    }
}
