/*
 * A query operation that trims the measure members of an incoming member slicer to those allowed
 * by a measures scope. CanExecute accepts a (DataPanelItem, IAssignable) tuple or a MemberSlicer
 * on the measure dimension. It then also needs a scope source: query metadata with both background
 * and visible measures, or a scope container host that reports measures. Execute gathers allowed
 * members by UniqueID, removes incoming members outside that set, and modifies the args object in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Query;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;

namespace LanveRel.IntelliAppServices.Data.QueryOperations
{
    /// <summary>
    /// Option 3: M members under fixed scope of N measures
    /// </summary>
    public class ApplyMeasuresScopeOp : QueryOperation
    {
        public override bool CanExecute(WidgetData data, IIntelliQuery query, object args)
        {
            // Tuple input qualifies only when Item1 is a measures SetItem that is not hosted in a
            // BgPanel.
            if (args is Tuple<DataPanelItem, Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable>)
            {
                Tuple<DataPanelItem, Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable> argTuple = (Tuple<DataPanelItem, Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable>)args;
                SetItem setItem = argTuple.Item1 as SetItem;

                if (setItem == null
                    || !setItem.IsMeasures
                    || (setItem.Host is BgPanel))
                {
                    return false;
                }
            }
            else if(args is MemberSlicer)
            {
                MemberSlicer memberSlicer = (MemberSlicer)args;
                // A slicer with no Dimensionality, or one on a non-measure dimension, is rejected.
                if (memberSlicer.Dimensionality == null || memberSlicer.Dimensionality.DimensionType != Prism.Libraries.QuestionComposition.Data.DimensionTypes.Measure)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }


            // Either scope source is enough on its own; this one is checked first.
            if(query.Metadata.HasBackgroundMeasures && query.Metadata.HasVisibleMeasures)
            {
                return true;
            }

            // check if any measures panel in the context of the pivot 
            IScopeHost sh = null;
            // Searches from the widget's host for the first scope container host.
            if ((sh=ScopeContainer.GetFirstScopeContainerHost(data.Host)) != null)
            {
                if(sh.ScopeContainer.HasMeasurs) return true;
            }

            return false;
        }
        public override object Execute(WidgetData data, IIntelliQuery query, object args)
        {
            // collect scope members in a dictionary
            Dictionary<string, IMemberExpression> members = new Dictionary<string, IMemberExpression>();

            if (query.Metadata.HasBackgroundMeasures && query.Metadata.HasVisibleMeasures)
            {
                // Takes the first measures Set in the background metadata and reads its allowed
                // members from the "Members Of The Same Dimension" parameter.
                Set msr = query.Metadata.BackgroundMetadata.OfType<Set>().FirstOrDefault(s => s.IsMeasures);
                foreach (IMember m in msr.Members.Parameters["Members Of The Same Dimension"].Value.OfType<IMember>())
                {
                    // Assigning through the indexer replaces an entry with the same UniqueID, so
                    // members repeated across both sources merge without throwing.
                    members[m.UniqueID] = (IMemberExpression)m;
                }
            }

            if (data.IsInScopeHierarchy)
            {
                IScopeHost sh = ScopeContainer.GetFirstScopeContainerHost(data.Host);
                if (sh != null)
                {
                    // Only a measures Set whose ParentDataSource matches this widget's data source
                    // contributes.
                    Set msr = sh.ScopeContainer.Sets.FirstOrDefault(set => set.ParentDataSource == data.Datasource.DataSource && set.IsMeasures);
                    if (msr != null)
                    {
                        foreach (IMember m in msr.Members.Parameters["Members Of The Same Dimension"].Value.OfType<IMember>())
                        {
                            members[m.UniqueID] = (IMemberExpression)m;
                        }
                    }
                }
            }

            // check incoming query to determine which member can be discarded from the incoming query
            Prism.Libraries.QuestionComposition.Data.Slicers.MemberSlicer memberSlicer = null;
            if (args is MemberSlicer)
            {
                memberSlicer = (MemberSlicer)args;
            }
            else if (args is Tuple<DataPanelItem, Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable>)
            {
                 // The explicit cast throws if Item2 is some other IAssignable.
                 memberSlicer = (Prism.Libraries.QuestionComposition.Data.Slicers.MemberSlicer)((Tuple<DataPanelItem, Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable>)args).Item2;
            }
            if(memberSlicer == null)
            {
                throw new NotImplementedException(string.Format("Unsupported ApplyMeasuresScopeOp input - {0}.", args == null ? "null" : args.GetType().Name));
            }
            // With no allowed members collected, the incoming list is left untouched.
            if (members.Count > 0)
            {
                int ix = 0;
                IAssignable member = null;
                var incomingMembers = memberSlicer.Parameters["Members Of The Same Dimension"].Value;
                // The index advances only when a member is kept, because RemoveAt shifts later
                // items down. Example: incoming [A,B,C] with allowed {B}: A is removed, B is kept,
                // then C is removed, leaving [B], and member holds C.
                while (ix < incomingMembers.Count)
                {
                    if (!members.ContainsKey(incomingMembers[ix].UniqueID))
                    {
                        member = incomingMembers[ix];
                        incomingMembers.RemoveAt(ix);
                    }
                    else
                    {
                        ix++;
                    }
                }
                // When every incoming member was removed, a placeholder string function with text
                // "-ERR-" is appended, named after the last removed member. Example: incoming [A]
                // with allowed {B} ends up holding only that placeholder, named after A.
                if (incomingMembers.Count == 0 && member != null){

                    var stringFunction = CMTools.CreateStringFunction(data.Datasource.DataSource, "-ERR-");
                    stringFunction.UniqueName = member.UniqueID;
                    incomingMembers.Append(stringFunction);
                }
            }
            // The same args object is returned; its slicer's member list has been changed in
            // place.
            return args;
        }
    }


}
