/*
 * Holds the body of a report layout: its panels, the values-section templates and the values
 * sections built from them. ReportLayout adds panels and templates when a style is applied, and
 * its RestartBodyLayout refills ValuesSections from the templates. ReportElementsCollection keeps
 * panels both in insertion order and by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using LanveRel.GridServices.Matrix;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data;


namespace LanveRel.GridServices {
    public class ReportBody : ReportLayoutElement {
        public ReportBody(Report report)
            : base() {
            // The body is top-level, so it has no parent.
            this.parent = null;
            this.report = report;
            // Panels report this body as their collection parent.
            this.panels = new ReportElementsCollection(this);
        }
        protected Report report;
        protected IReportLayoutElement newBodyPanel;
        protected ReportElementsCollection panels;
        /// <summary>
        /// Concrete values sections; cleared and rebuilt from the templates on each layout restart.
        /// </summary>
        protected ArrayList valuesSections = new ArrayList();
        /// <summary>
        /// Templates anchored to panels rather than sections, expanded into ValuesSections.
        /// </summary>
        protected ArrayList valueSectionsTemplates = new ArrayList();
        public IReportLayoutElement NewBodyPanel {
            get { return this.newBodyPanel; }
            set { this.newBodyPanel = value; }
        }
        public ReportElementsCollection Panels {
            get { return this.panels; }
        }
        public Report Report {
            get { return this.report; }
        }

        public ArrayList ValuesSections {
            get { return this.valuesSections; }
        }

        /// <summary>
        /// True when every panel has no sections, and also when there are no panels; for example,
        /// two panels with 0 and 3 sections give false.
        /// </summary>
        public bool IsEmpty {
            get {
                int pctr = this.panels.Count;

                for (int i = 0; i < this.panels.Count; i++)
                    if ((this.panels[i] as ReportPanel).Sections.Count == 0)
                        pctr--;

                return pctr == 0;
            }
        }

        internal ArrayList ValueSectionsTemplates {
            get { return this.valueSectionsTemplates; }
        }

        public void AddSection(ReportPanel panel, ReportSection section) {
        }

        public void AddPanel(ReportPanel panel) {
            this.panels.Add(panel);
        }

        public void RemovePanel(ReportPanel panel) {
            this.panels.Remove(panel);
        }
    }

    /// <summary>
    /// Keeps elements in a list for index access and in a Hashtable for name lookup; both must stay
    /// in step.
    /// </summary>
    public class ReportElementsCollection {
        private IReportLayoutElement parent;
        private Hashtable table = new Hashtable();
        private ArrayList list = new ArrayList();

        public ReportElementsCollection(IReportLayoutElement parent) {
            this.parent = parent;
        }

        /// <summary>
        /// Hashtable.Add throws on a duplicate or null Name before the list is touched, so names
        /// must be unique within one collection.
        /// </summary>
        internal void Add(IReportLayoutElement reportElement) {
            this.table.Add(reportElement.Name, reportElement);
            this.list.Add(reportElement);
        }
        /// <summary>
        /// Removal looks the element up by its current Name, so the name should not change while
        /// the element is in the collection.
        /// </summary>
        internal void Remove(IReportLayoutElement reportElement) {
            this.table.Remove(reportElement.Name);
            this.list.Remove(reportElement);
        }

        public IReportLayoutElement this[int index] {
            get { return this.list[index] as IReportLayoutElement; }
        }

        /// <summary>
        /// Returns null for an unknown name.
        /// </summary>
        public IReportLayoutElement this[string key] {
            get { return this.table[key] as IReportLayoutElement; }
        }

        public bool Contains(IReportLayoutElement element) {
            return this.list.Contains(element);
        }

        public IReportLayoutElement Parent {
            get { return this.parent; }
            set { this.parent = value; }
        }

        public int Count {
            get { return this.list.Count; }
        }
    }
}
