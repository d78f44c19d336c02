/*
 * Keeps a report's data query in step with the slicers placed on the report. It holds the report,
 * a data source, the query built on that source and a flat container of foreground slicers. The
 * add, insert, remove, replace and expand methods each edit the query's row or column sections and
 * the container together, then set a modified flag. ExecuteQuery runs a query over the source's
 * parent connection and clears that flag. Most editing methods use the stored query directly, so a
 * source must be connected or a query supplied before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Base;
using System.Xml.Linq;

namespace LanveRel.GridServices
{
    public class ReportQuery
    {
        /// <summary>
        /// The report whose layout body panels Refresh reads to rebuild the query.
        /// </summary>
        private Report report;
        /// <summary>
        /// Null means not connected; RemoveSlicer also sets it to null once the last slicer is
        /// gone.
        /// </summary>
        private DataSource ualSource;
        /// <summary>
        /// The live query that every editing method changes in place; the public UalQuery getter
        /// never returns this instance itself.
        /// </summary>
        private Prism.Libraries.QuestionComposition.Data.Query ualQuery;
        /// <summary>
        /// Set to true by each slicer edit and to false by ExecuteQuery, ConnectToDataSource and
        /// Disconnect.
        /// </summary>
        private bool isModified;
        private DimensionRangeType dimensionType;
        /// <summary>
        /// Flat list of the foreground slicers, kept alongside the query's sections by the editing
        /// methods.
        /// </summary>
        private SlicerContainer slicerContainer = new SlicerContainer();

        public ReportQuery(Report report)
        {
            this.report = report;
        }

        public ReportQuery(Report report, DataSource ualDataSource)
        {
            this.report = report;
            ConnectToDataSource(ualDataSource);
            ualQuery = new Prism.Libraries.QuestionComposition.Data.Query(ualDataSource);
        }

        /// <summary>
        /// Refills the slicer container from the query's foreground, adding each section's slicers
        /// in section order.
        /// </summary>
        public ReportQuery(Report report, Prism.Libraries.QuestionComposition.Data.Query ualQuery)
            : this(report)
        {
            this.ualQuery = ualQuery;
            // The source is taken from the query, so IsConnected follows the given query rather
            // than a separate connect call.
            this.ualSource = ualQuery.DataSource;
            for (int i = 0; i < ualQuery.Foreground.Count; i++)
            {
                QuerySection section = ualQuery.Foreground[i];
                for (int j = 0; j < section.Slicers.Count; j++)
                {
                    slicerContainer.Add(section.Slicers[j]);
                }
            }
        }            

        #region Properties
        public DimensionRangeType DimensionType
        {
            get { return dimensionType; }
        }

        public Prism.Libraries.QuestionComposition.Data.Query UalQuery
        {
            get
            {
                // With no stored query, a new query on the current source is returned but not
                // stored, so later calls each get a fresh one.
                if (ualQuery == null)
                {
                    if (DataSource == null)
                    {
                        return null;
                    }
                    else
                    {
                        return new Prism.Libraries.QuestionComposition.Data.Query(DataSource);
                    }
                }
                else
                {
                    // Returns the result of Clone on the stored query rather than the stored
                    // instance.
                    return ualQuery.Clone();
                }
            }
            set
            {
                ualQuery = value;
                // The setter reads value.DataSource, so a null value cannot be assigned here.
                ualSource = value.DataSource;
            }
        }

        public Report Report
        {
            get { return report; }
        }

        public SlicerContainer AvailableSlicers
        {
            get { return slicerContainer; }
            set { slicerContainer = value; }
        }

        public DimensionReadOnlyCollection AvailableDimensions
        {
            get
            {
                // Yields null when there is no query, for example after Disconnect.
                if (ualQuery != null)
                {
                    return ualQuery.Dimensions;
                }
                else
                {
                    return null;
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                if (ualSource == null)
                {
                    return false;
                }

                return !(ualSource == null);
            }
        }

        public DataSource DataSource
        {
            get { return ualSource; }
        }

        internal bool IsModified
        {
            get { return isModified; }
        }
        #endregion //Properties
        #region Interface Methods

        internal void MergeExecute()
        {
            
        }

        /// <summary>
        /// Needs a connected source, because the command's connection is taken from
        /// ualSource.ParentConnection.
        /// </summary>
        internal UalDataReader ExecuteQuery(Prism.Libraries.QuestionComposition.Data.Query query)
        {
            UalCommand ualCommand = new UalCommand();
            ualCommand.Connection = ualSource.ParentConnection;
            // The flag is cleared before the reader is created, so it stays cleared even if
            // ExecuteReader throws.
            isModified = false;
            return ualCommand.ExecuteReader(query);
        }

        /// <summary>
        /// Replaces any existing query with a new one on this source; the slicer container is left
        /// as it was.
        /// </summary>
        public void ConnectToDataSource(Prism.Libraries.QuestionComposition.Data.DataSource dataSource)
        {
            this.ualSource = dataSource;
            this.ualQuery = new Prism.Libraries.QuestionComposition.Data.Query(ualSource);
            isModified = false;
            if (dataSource.ParentConnection.UalProviderName.Equals("OLAP.MS"))
            {
                dimensionType = DimensionRangeType.Symetric;
            }
            else
            {
                dimensionType = DimensionRangeType.Asymetric;
            }
            dimensionType = DimensionRangeType.Asymetric;
        }

        /// <summary>
        /// Only the source, query and flag are reset; the slicer container still holds its slicers.
        /// </summary>
        public void Disconnect()
        {
            this.ualSource = null;
            this.ualQuery = null;
            isModified = false;
        }

        public void Refresh()
        {
            //Create a new query based on current report layout
            ReportPanel pnlBody = null;
            ReportSection sec = null;
            ISlicer slicer = null;
            QuerySection qSec = null;
            // A new query is built on the current source and assigned only after the whole layout
            // has been walked.
            Prism.Libraries.QuestionComposition.Data.Query query = new Prism.Libraries.QuestionComposition.Data.Query(ualSource);
            for (int i = 0; i < this.report.Layout.Body.Panels.Count; i++)
            {
                pnlBody = this.report.Layout.Body.Panels[i] as ReportPanel;
                for (int j = 0; j < pnlBody.Sections.Count; j++)
                {
                    sec = pnlBody.Sections[j];
                    for (int k = 0; k < sec.Slicers.Count; k++)
                    {
                        slicer = sec.Slicers[k];
                        // The current section carries across sections and panels, so slicers in a
                        // row with the same dimension share one query section; for example, A1,
                        // A2, B1 gives two sections, [A1, A2] and [B1].
                        if (qSec == null || qSec.Dimension.UniqueName != slicer.Dimensionality.UniqueName)
                        {
                            // A new section goes to Rows for a vertical layout section and to
                            // Columns for a horizontal one; with any other direction it is added
                            // to neither axis.
                            qSec = new QuerySection();
                            qSec.Slicers.Add(slicer);
                            //detect Axis
                            if (sec.Direction.Equals(LayoutDirection.vertical))
                            {
                                query.Rows.Add(qSec);
                            }
                            else if (sec.Direction.Equals(LayoutDirection.horizontal))
                            {
                                query.Columns.Add(qSec);
                            }
                        }
                        else
                        {
                            qSec.Slicers.Add(slicer);
                        }
                    }
                }
            }
            this.ualQuery = query;
        }

        /// <summary>
        /// An empty array leaves the scope as it was. Otherwise the scope is replaced by the sets'
        /// non-null slicers in array order. If there is no query yet, one is created on the first
        /// set's data source.
        /// </summary>
        public void UpdateBackground(Prism.Libraries.QuestionComposition.Data.Sets.Set[] backgroundSets)
        {
            if (backgroundSets.Length > 0)
            {
                if (ualQuery == null)
                {
                    this.ualQuery = new Prism.Libraries.QuestionComposition.Data.Query(backgroundSets[0].DataSource);
                }

                ualQuery.Scope.Clear();
                for (int i = 0; i < backgroundSets.Length; i++)
                {
                    if (backgroundSets[i] != null)
                        ualQuery.Scope.Add(backgroundSets[i].Slicer);
                }
            }
        }

        /// <summary>
        /// Requires an existing query; each call wraps the slicer in its own new section.
        /// </summary>
        internal void AddSlicer(ISlicer slicer, Axis axis)
        {
            slicerContainer.Add(slicer);
            QuerySection qSect = new QuerySection();

            
            qSect.Slicers.Add(slicer);
            // Any axis other than Rows goes to Columns.
            if (axis.Equals(Axis.Rows))
            {
                ualQuery.Rows.Add(qSect);
            }
            else
            {
                ualQuery.Columns.Add(qSect);
            }

            isModified = true;
        }

        internal void InsertSlicer(ISlicer newSlicer, ISlicer existingSlicer, SlicerInsertMode insertionMode, Axis axis)
        {
            QuerySection qSect;
            int index;
            // Takes the first section for the existing slicer's dimension and finds its position
            // within its axis.
            qSect = this.ualQuery.GetCollectionForDimension(existingSlicer.Dimensionality)[0];
            index = this.ualQuery.IndexWithinAxis(qSect);
            // The same index is used for the container and for the axis: After puts the new
            // section at index + 1, and any other mode puts it at index, in front of the existing
            // section.
            if (insertionMode == SlicerInsertMode.After)
            {
                this.slicerContainer.Insert(index + 1, newSlicer);
                QuerySection qS = new QuerySection();
                qS.Slicers.Add(newSlicer);
                this.ualQuery.InsertQuerySection(axis, index + 1, qS);
            }
            else
            {
                QuerySection qS = new QuerySection();
                qS.Slicers.Add(newSlicer);
                this.ualQuery.InsertQuerySection(axis, index, qS);
                this.slicerContainer.Insert(index, newSlicer);
            }

            isModified = true;

        }

        /// <summary>
        /// Removing a slicer also removes every slicer after it in the same section; for example,
        /// removing B from [A, B, C] leaves [A].
        /// </summary>
        internal void RemoveSlicer(ISlicer slicer)
        {
            QuerySection qSect = GetQuerySectionBySlicer(slicer);
            // When the slicer is alone in its section, the whole section is dropped.
            if (qSect.Slicers.Count == 1)
            {
                this.ualQuery.RemoveQuerySection(qSect);
                this.slicerContainer.Remove(slicer);
            }
            else
            {
                int idx = qSect.Slicers.IndexOf(slicer);

                // The tail is copied into its own list first, so the section is not changed while
                // it is being iterated.
                SlicerContainer slicers = new SlicerContainer();
                for (int i = idx; i < qSect.Slicers.Count; i++)
                {
                    slicers.Add(qSect.Slicers[i]);
                }

                for (int i = 0; i < slicers.Count; i++)
                {
                    qSect.Slicers.Remove(slicers[i]);
                    if (this.slicerContainer.Contains(slicers[i]))
                    {
                        this.slicerContainer.Remove(slicers[i]);
                    }
                }

                // With idx at least 1 this branch always leaves slicers behind, so the check only
                // matters when the slicer is not found.
                if (qSect.Slicers.Count == 0)
                {
                    this.ualQuery.RemoveQuerySection(qSect);
                }
            }

            isModified = true;

            // Once no slicers remain, the source is cleared, so IsConnected turns false while the
            // query object stays.
            if (slicerContainer.Count == 0)
            {
                ualSource = null;
            }

        }

        /// <summary>
        /// Builds a new foreground section for the old slicer's dimension and swaps it in place of
        /// the old one.
        /// </summary>
        internal void ReplaceSlicer(Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer newSlicer, Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer oldSlicer)
        {
            QuerySection newQSection = new QuerySection();
            QuerySection existingQSection = this.ualQuery.Foreground.GetCollectionForDimension(oldSlicer.Dimensionality)[0];
            int index = existingQSection.Slicers.IndexOf(oldSlicer);

            long newSlicerLevelOrdinal;
            long oldSlicerLevelOrdinal;
            // The ordinals of the deepest levels are compared to decide whether the slicers after
            // the replaced one can stay.
            newSlicerLevelOrdinal = newSlicer.GetLevels()[(long)(newSlicer.GetLevels().Count - 1)].Ordinal;
            oldSlicerLevelOrdinal = oldSlicer.GetLevels()[(long)(oldSlicer.GetLevels().Count - 1)].Ordinal;

            // When the old slicer is last in its section, the new section is the earlier slicers
            // followed by the new slicer.
            if (index == existingQSection.Slicers.Count - 1)
            {
                for (int i = 0; i < existingQSection.Slicers.Count - 1; i++)
                {
                    newQSection.Slicers.Add(existingQSection.Slicers[i]);
                }
                newQSection.Slicers.Add(newSlicer);
                this.slicerContainer.Replace(newSlicer, oldSlicer);
            }
            else
            {
                ISlicer nextSlicer = existingQSection.Slicers[index + 1];

                for (int i = 0; i < index; i++)
                {
                    newQSection.Slicers.Add(existingQSection.Slicers[i]);
                }
                newQSection.Slicers.Add(newSlicer);
                // At the same level the rest of the section is kept and the following slicer's
                // input parameter is bound to the new slicer; for example, replacing B in [A, B,
                // C] gives [A, B', C] with C fed from B'.
                if (newSlicerLevelOrdinal == oldSlicerLevelOrdinal)
                {
                    for (int i = index + 1; i < existingQSection.Slicers.Count; i++)
                    {
                        newQSection.Slicers.Add(existingQSection.Slicers[i]);
                    }
                    IAssignable[] assignables = new IAssignable[] { newSlicer };
                    nextSlicer.InputParameter.Assign(assignables);
                    this.slicerContainer.Replace(newSlicer, oldSlicer);
                }
                else
                {
                    // At a different level the later slicers are left out of the new section and
                    // removed from the container; for example, replacing B in [A, B, C] gives [A,
                    // B'].
                    for (int i = index + 1; i < existingQSection.Slicers.Count; i++)
                    {
                        this.slicerContainer.Remove(existingQSection.Slicers[i]);
                    }
                    this.slicerContainer.Replace(newSlicer, oldSlicer);
                }
            }

            this.ualQuery.ReplaceQuerySection(newQSection, existingQSection);

            isModified = true;
        }

        /// <summary>
        /// Looks only in the foreground and returns the first section for the slicer's dimension;
        /// indexing [0] throws if there is none.
        /// </summary>
        internal QuerySection GetQuerySectionBySlicer(ISlicer slicer)
        {
            return this.ualQuery.Foreground.GetCollectionForDimension(slicer.Dimensionality)[0];
        }

        internal void ReplaceQuerySection(QuerySection newQSection, QuerySection existingQSection)
        {

            this.ualQuery.ReplaceQuerySection(newQSection, existingQSection);

            // In the container, only the last slicer of each section is swapped, the new section's
            // last taking the place of the old one's.
            this.slicerContainer.Replace(newQSection.Slicers[newQSection.Slicers.Count - 1], existingQSection.Slicers[existingQSection.Slicers.Count - 1]);

            isModified = true;
        }

        /// <summary>
        /// Empties both the container and the query, while the source connection stays.
        /// </summary>
        internal void ClearInternalForegroundSlicers()
        {
            slicerContainer.Clear();
            this.ualQuery.Clear();
        }

        #endregion //Methods

        /// <summary>
        /// Works like the four-argument overload, except that with After a non-empty
        /// includedSlicers list becomes the new section's slicers instead of the new slicer alone,
        /// though the container still gets only newSlicer.
        /// </summary>
        internal void InsertSlicer(ISlicer newSlicer, ISlicer existingSlicer, ISlicer[] includedSlicers, SlicerInsertMode insertionMode, Axis axis)
        {
            QuerySection qSect;
            int index;

            qSect = this.ualQuery.GetCollectionForDimension(existingSlicer.Dimensionality)[0];
            index = this.ualQuery.IndexWithinAxis(qSect);

            if (insertionMode == SlicerInsertMode.After)
            {
                this.slicerContainer.Insert(index + 1, newSlicer);
                QuerySection qS = new QuerySection();
                if (includedSlicers != null && includedSlicers.Length > 0)
                {
                    for (int i = 0; i < includedSlicers.Length; i++)
                    {
                        qS.Slicers.Add(includedSlicers[i]);
                    }
                }
                else
                {
                    qS.Slicers.Add(newSlicer);
                }

                this.ualQuery.InsertQuerySection(axis, index + 1, qS);
            }
            else
            {
                QuerySection qS = new QuerySection();
                qS.Slicers.Add(newSlicer);
                this.ualQuery.InsertQuerySection(axis, index, qS);
                this.slicerContainer.Insert(index, newSlicer);
            }
            
            isModified = true;
        }

        /// <summary>
        /// Appends the new slicer to the end of a copy of its dimension's section, replaces that
        /// section with the copy and adds the slicer to the container.
        /// </summary>
        public void ExpandSlicer(Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer newSlicer, Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer oldSlicer, Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer[] includedSlicers)
        {
            QuerySection newQuerySection = new QuerySection();
            QuerySection existingQuerySection = ualQuery.GetCollectionForDimension(oldSlicer.Dimensionality)[0];

            for (int i = 0; i < existingQuerySection.Slicers.Count; i++)
            {
                newQuerySection.Slicers.Add(existingQuerySection.Slicers[i]);
            }

            newQuerySection.Slicers.Add(newSlicer);
            ualQuery.ReplaceQuerySection(newQuerySection, existingQuerySection);
            slicerContainer.Add(newSlicer);
            isModified = true;
        }

        /// <summary>
        /// A non-empty includedSlicers list fills the new section in array order; otherwise the
        /// section holds only newSlicer. A null array throws at the Length check.
        /// </summary>
        internal void ReplaceSlicer(ISlicer newSlicer, ISlicer oldSlicer, ISlicer[] includedSlicers)
        {
            QuerySection newQSection = new QuerySection();

            if (includedSlicers.Length > 0)
            {
                for (int i = 0; i < includedSlicers.Length; i++)
                {
                    newQSection.Slicers.Add(includedSlicers[i]);
                }
            }
            else
            {
                newQSection.Slicers.Add(newSlicer);
            }

            QuerySection existingQSection = ualQuery.GetCollectionForDimension(oldSlicer.Dimensionality)[0];
            ualQuery.ReplaceQuerySection(newQSection, existingQSection);
            slicerContainer.Replace(newSlicer, oldSlicer);
            isModified = true;
        }

        
        /// <summary>
        /// Passes the stored query instance, so both objects share one query, while the new
        /// container is rebuilt from its foreground sections.
        /// </summary>
        public ReportQuery Clone()
        {
            return new ReportQuery(report, this.ualQuery);
        }
    }
}
