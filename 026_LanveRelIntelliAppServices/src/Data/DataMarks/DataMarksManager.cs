/*
 * Keeps the data marks found in a widget's panel items and rewrites placeholder parameters inside
 * their assignables. EvaluateOnAddition and EvaluateOnRemoval walk an item and, recursively, its
 * children to add or drop the marks hosted there. ReEvaluate discards the list and rebuilds it
 * from every item of every panel of Host. Inside an assignable, an IAssignableSeeker visits each
 * IParameterized and hands every placeholder value, with the DataMark that
 * DataMarksDefinition.TryCreateDataMark builds for it, to a callback. ResolveDataMarks and the
 * static RemoveDataMarks use the same walk to replace placeholders in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Data.DataMarks
{
    public class DataMarksManager
    {
        /// <summary>
        /// Created lazily by the DataMarks getter or AddDataMark; null means nothing is recorded
        /// yet, which TryGetDataMarks and EvaluateOnRemoval treat as empty.
        /// </summary>
        private List<DataMark> _dataMarks;

        internal DataMarksManager(WidgetData host)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            this.Host = host;
        }
        
        public IEnumerable<DataMark> DataMarks
        {
            get 
            {
                if (_dataMarks == null)
                {
                    _dataMarks = new List<DataMark>();
                }
                return _dataMarks; 
            }
        }

        public WidgetData Host{ get; private set; }

        private void SeekParameterized(DataPanelItem item, IAssignable assignable, Action<IParameterized, Parameter, AssignablesPlaceholder, DataMark> handler)
        {
            var s = new Prism.Libraries.QuestionComposition.Tools.IAssignableSeeker<IParameterized>((p, args) =>
            {
                foreach (Parameter pr in p.Parameters)
                {
                    // ToArray takes a snapshot because the loop may remove entries from pr.Value,
                    // which would break enumeration of the live list.
                    foreach (AssignablesPlaceholder ap in pr.Value.OfType<AssignablesPlaceholder>().ToArray())
                    {
                        DataMark dm = DataMarksDefinition.TryCreateDataMark(ap, item);
                        // TryCreateDataMark returns null when item or the placeholder is null, so
                        // such placeholders are removed from the parameter instead of reaching the
                        // handler.
                        if (dm == null)
                        {
                            pr.Value.Remove(ap);
                        }
                        else
                        {
                            handler(p, pr, ap, dm);
                        }
                    }
                }
            }, false);
            s.Drill(assignable);
        }
        private void SeekForDataMarks(DataPanelItem item, IAssignable assignable, Action<IParameterized, Parameter, AssignablesPlaceholder, DataMark> handler )
        {
            if (assignable == null)
            {
                return;
            }
            SeekParameterized(item, assignable, handler);
        }

        public IEnumerable<DataMark> TryGetDataMarks(DataPanelItem host)
        {
            if (this._dataMarks == null)
            {
                return new List<DataMark>(0);
            }
            // Where binds to the list object present now and runs lazily, so marks added to it
            // later show up; after ReEvaluate swaps the list, this sequence still reads the old
            // one.
            return this._dataMarks.Where(dm => dm.HostingItem == host);
        }
        
        public static void RemoveDataMarks(Prism.Libraries.QuestionComposition.Data.DataSource datasource, IAssignable assignable)
        {
            Prism.Libraries.QuestionComposition.Tools.IAssignableSeeker<IParameterized> s = new Prism.Libraries.QuestionComposition.Tools.IAssignableSeeker<IParameterized>((p, args) =>
            {
                foreach (Parameter pr in p.Parameters)
                {
                    foreach (AssignablesPlaceholder ap in pr.Value.OfType<AssignablesPlaceholder>().ToArray())
                    {
                        // The position is kept so a default value can be reinserted into the same
                        // slot, preserving the order of the other values.
                        int i = pr.Value.IndexOf(ap.Link);
                        pr.Value.RemoveAt(i);

                        bool del = false;
                        var v = DataMark.GetDefaultValue(datasource, pr, out del);
                        if (v != null)
                        {
                            // When GetDefaultValue sets del, Assign replaces the whole value;
                            // otherwise only the freed slot is refilled. A null default leaves the
                            // placeholder simply removed.
                            if (del)
                            {
                                pr.Assign(v);
                            }
                            else
                            {
                                pr.Value.Insert(i, v);
                            }
                        }
                    }
                }
            }, false);
            s.Drill(assignable);
        }
        
        private void AddDataMark(DataMark dmark)
        {
            if (this._dataMarks == null)
            {
                this._dataMarks = new List<DataMark>();
            }
            this._dataMarks.Add(dmark);
        }

        internal void EvaluateOnRemoval(DataPanelItem item)
        {
            PrismNullArgumentException.VerifyNotNull(item, "item");
            if (this._dataMarks == null)
            {
                return;
            }
            // Marks of this item go first, then each child is handled the same way, so a whole
            // subtree's marks leave with it.
            this._dataMarks.RemoveAll(dm => dm.HostingItem == item);
            if (!item.IsLeaf)
            {
                foreach (DataPanelItem i in item.Children)
                {
                    this.EvaluateOnRemoval(i);
                }
            }
        }
       
        private void EvaluateOnAddition_Assignable(DataPanelItem item, IAssignable a)
        {
            if (item == null || a == null)
            { 
                return;
            }
            
            if(a is AssignablesPlaceholder)
            {
               DataMark m = DataMarksDefinition.TryCreateDataMark((AssignablesPlaceholder)a, item);
               if (m != null)
               {
                    this.AddDataMark(m);
               }
               return;
            }
            
            // Only the DataMark is kept; placeholders yielding no mark are still stripped by
            // SeekParameterized.
            this.SeekForDataMarks(item, a, (p, p2, p3, p4) => this.AddDataMark(p4));
        }
        /// <summary>
        /// Evaluates indicted item for data marks.
        /// </summary>
        /// <param name="item">The item to review.</param>
        internal void EvaluateOnAddition(DataPanelItem item, WidgetUalRefsProvider refProvider)
        {
            PrismNullArgumentException.VerifyNotNull(item, "item");
            
            this.EvaluateOnAddition_Assignable(item, item.Assignable);
            // Formatted items also register marks inside the assignables that
            // FormattingTools.ResolveUal returns for them through refProvider.
            if (item.HasFormats)
            {
                foreach (IAssignable a in FormattingTools.ResolveUal(item, refProvider))
                {
                    this.EvaluateOnAddition_Assignable(item, a);
                }
                
            }
            if (!item.IsLeaf)
            {
                foreach (DataPanelItem i in item.Children)
                {
                    this.EvaluateOnAddition(i, refProvider);
                }
            }
        }

        internal void ResolveDataMarks(DataPanelItem item, Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable assignable)
        {
                this.SeekForDataMarks(item, assignable, (parameterized, parameter, sink, dmark) =>
                {
                    // The placeholder is removed and the mark writes its value at the same index,
                    // keeping value order. The mark used is freshly built by the seeker, not taken
                    // from the stored list.
                    int i = parameter.Value.IndexOf(sink.Link);
                    parameter.Value.RemoveAt(i);
                    dmark.ApplyValue(parameter, i);
                });
        }

        internal void ReEvaluate()
        {
            // Starting from an empty list drops marks of items no longer in Host.Panels; one
            // WidgetUalRefsProvider serves every item.
            this._dataMarks = new List<DataMark>();
            var p = new WidgetUalRefsProvider(this.Host);
            foreach (var i in Host.Panels.SelectMany<DataPanel, DataPanelItem>(p1 => p1.Items))
            {
                this.EvaluateOnAddition(i, p);
            }
        }
    }
}
