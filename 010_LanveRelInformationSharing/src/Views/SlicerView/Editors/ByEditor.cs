/*
 * Edits a "By" parameter whose value is a list of MeasuredValue items, showing one
 * MeasuredValueSummeryElement per item in a vertical stack. Assign throws away all elements and
 * rebuilds them from Parameter.Value in order. This keeps element i paired with value i, and the
 * change handlers depend on that pairing. When an element reports a new measure or new members,
 * its handler builds a fresh MeasuredValue for that slot, re-keys the element under the new
 * UniqueID and reassigns the whole list to the parameter. The context menu adds items, or removes
 * the one under the pointer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.AES.Host;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Menus;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition;

using LanveRel.InformationSharing.Views.SlicerView;
using LanveRel.InformationSharing.Documents.Slicers;

namespace LanveRel.InformationSharing.Views.SlicerView.Editors
{
    public class ByEditor : SlicerEditorBase
    {
        internal const int MaxMVCount = 4;

        /// <summary>
        /// Elements in display order, matching Parameter.Value by index. Each one is also held in
        /// oObjects so the container draws it.
        /// </summary>
        private GraphicElementsCollection oMVElements;

        /// <summary>
        /// Set by Assign while it adds elements in bulk, so AddMV skips its per-element height
        /// recalculation and Assign recalculates once at the end.
        /// </summary>
        private bool oUpdating = false;

        public int MVCount
        {
            get
            {
                return oMVElements.Count;
            }
        }

        /// <summary>
        /// Re-stacks all elements after one of them changes height. The first element sits at the
        /// editor component's Y, and each following one starts 4 pixels below the previous Bottom:
        /// a previous Bottom of 50 puts the next at Y = 54.
        /// </summary>
        protected void RecalcMVEs()
        {
            if (oMVElements.FirstElement.Y != (EditorComponenetLocation().Y))
            {
                oMVElements.FirstElement.Y = EditorComponenetLocation().Y;
            }

            for (int i = 1; i < oMVElements.Count; i++)
            {
                MeasuredValueSummeryElement mve = oMVElements[i] as MeasuredValueSummeryElement;
                mve.Y = oMVElements[i - 1].Bottom + 4;
            }

            Height = CalculateHeight();
        }

        /// <summary>
        /// Appends an element under the last one, or at the component origin if the list is empty.
        /// It copies the editor's Enabled state and subscribes to the element's size, measure and
        /// member events. Every handler attached here is detached in Assign and UnAssign before the
        /// element is disposed.
        /// </summary>
        protected void AddMV(MeasuredValueSummeryElement mve)
        {
            int YPos  = EditorComponenetLocation().Y;

            if (oMVElements.Count > 0)
            {
                YPos = oMVElements.LastElement.Bottom + 4;
            }

            (mve).Y = YPos;
            (mve).X = EditorComponenetLocation().X;
            (mve).Enabled = Enabled;

            (mve).SizeChanged += new SizeChangedHandler(mve_SizeChanged);
            mve.MeasureChanged += new MeasuredValueSummeryElement.AssignableCollectionHandler(MVE_MeasuresChanged);
            mve.MembersChanged += new MeasuredValueSummeryElement.AssignableCollectionHandler(MVE_MembersChanged);

            oMVElements.Add(mve);
            oObjects.Add(mve);

            if(!oUpdating)
                Height = CalculateHeight();
        }

        /// <summary>
        /// The parameter's Name becomes the editor's id, and through EID the base class's Parameter
        /// lookup uses it. The caption comes from resources and there is no default value. The base
        /// constructor calls InitEditorElement, so oMVElements exists before any height is
        /// computed.
        /// </summary>
        public ByEditor(LanveRel.Visualization.Canvas.Canvas canvas, SlicerView s, Parameter param, LanveRel.InformationSharing.Documents.Slicers.ParameterDocument pDoc)
            : base(canvas, s, param, param.Name,
            ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "BY_EDITOR_CAPTION"),
            null,
            pDoc)
        {
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);

            // Stretches each element to the editor width, less its X and an 8-pixel right margin:
            // Width 300 with X 16 gives 276.
            for (int i = 0; i < oMVElements.Count; i++)
            {
                oMVElements[i].Width = this.Width - oMVElements[i].X - 2*cCaptionHDistance;
            }
        }

        /// <summary>
        /// The summary element the context menu was opened over. The ContextMenu getter sets it,
        /// and OnMenuItemExecuted reads it and then clears it.
        /// </summary>
        MeasuredValueSummeryElement oContextMenuElement;
        

        public override bool OnMenuItemExecuted(object sender, EventArgs args)
        {
            String key = (String)((Runtime.Common.Menus.PrismContextMenuItem)sender).Key;

            bool handled = false;

            if (key.Equals(Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_AddMeasuredValue))
            {

                // Adding goes through SlicerView's check first. If the check allows it, an empty
                // MeasuredValue is appended and Assign rebuilds every element from the value list.
                // The item counts as handled either way.
                if (SlicerView.CheckBeforeMVAddition(this))
                {
                    Parameter.Value.Append(new MeasuredValue());
                    Assign();
                    ParentView.ParentAESView.UpdateSlicerValidity();
                    ParentView.ParentAESView.RecalcSize();
                }
                return true;
            }
            else if (key.Equals(Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_RemoveMeasuredValue))
            {
                // Remove acts only when the menu was opened over an element. Otherwise control
                // drops to the forwarding step below, which also needs that element, so false is
                // returned.
                if (oContextMenuElement != null)
                {
                    Parameter.Value.Remove(oContextMenuElement.MeasuredValue);
                    Assign();
                    ParentView.ParentAESView.UpdateSlicerValidity();
                    ParentView.ParentAESView.RecalcSize();

                    return true;
                }
            }
            else
            {
                handled = base.OnMenuItemExecuted(sender, args);
            }

            // Items neither this editor nor the base handled are passed to the element under the
            // pointer.
            if (!handled && oContextMenuElement != null)
            {
                handled = oContextMenuElement.OnMenuItemExecuted(sender, args);
            }

            oContextMenuElement = null;

            return handled;
        }

        public override ItemsCollection ContextMenu
        {

            get
            {
                oContextMenuElement = null;
                ItemsCollection items = new ItemsCollection();

                // Add is always offered.
                items.Add(new Runtime.Common.Menus.PrismContextMenuItem(Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_AddMeasuredValue, Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_AddMeasuredValue));

                if (CurrentObject != null && CurrentObject is MeasuredValueSummeryElement)
                {
                    oContextMenuElement = CurrentObject as MeasuredValueSummeryElement;
                }

                // Remove is offered only when the menu was opened over an element and more than
                // one exists, so the last item cannot be removed this way.
                if (oMVElements.Count > 1 && oContextMenuElement != null)
                {
                    items.Add(new Runtime.Common.Menus.PrismContextMenuItem(Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_RemoveMeasuredValue, Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_RemoveMeasuredValue));
                }

                return items;
            }
        }

        protected override int EditorComponentHeight
        {

            get
            {
                if (oMVElements.Count == 0)
                    return 0;

                // The span from the first element's top to the last element's Bottom, less 2.
                // First Y 30 and last Bottom 100 give 68.
                return oMVElements.LastElement.Bottom - oMVElements.FirstElement.Y - 2;
            }
        }

        public override IntelliValueType SelectorWidgetType
        {
            get
            {
                return IntelliValueType.None;
            }
        }

        public override EditorTypes EditorType
        {
            get
            {
                return EditorTypes.By;
            }
        }

        public override void UnAssign()
        {
            Parameter.Unassign();

            // Removes from index 0 until the list is empty. Each element's handlers are detached
            // and the element is disposed, then it is taken out of both collections.
            while (oMVElements.Count > 0)
            {
                MeasuredValueSummeryElement mve = oMVElements[0] as MeasuredValueSummeryElement;

                mve.SizeChanged -= mve_SizeChanged;
                mve.MeasureChanged -= MVE_MeasuresChanged;
                mve.MembersChanged -= MVE_MembersChanged;

                mve.Dispose();
                oObjects.Remove(mve);
                oMVElements.RemoveAt(0);
            }

            // With no elements the component height is 0, so only caption and margins remain.
            Height = CalculateHeight();

            ParentView.ParentAESView.RecalcSize();

        }

        public override void Assign()
        {
            // Existing elements are discarded, not reused, so every element is rebuilt from the
            // current values.
            while (oMVElements.Count > 0)
            {
                MeasuredValueSummeryElement mve = oMVElements[0] as MeasuredValueSummeryElement;

                mve.SizeChanged -= mve_SizeChanged;
                mve.MeasureChanged -= MVE_MeasuresChanged;
                mve.MembersChanged -= MVE_MembersChanged;

                mve.Dispose();
                oObjects.Remove(mve);
                oMVElements.RemoveAt(0);
            }

            IAssignable[] values = Parameter.Value.AsIAssignableArray;
            
            oUpdating = true;
            // Creating one element per value in list order establishes the index pairing that the
            // change handlers rely on.
            for (int i = 0; i < values.Length; i++)
            {
                
                AddMV(new MeasuredValueSummeryElement(oCanvas, ParentView, values[i] as MeasuredValue, ParentView.SlicerDocument, this, ParentView.Environment));
            }
            oUpdating = false;

            Height = CalculateHeight();

            ParentView.ParentAESView.RecalcSize();
        }

        protected override void InitEditorElement()
        {
            oMVElements = new GraphicElementsCollection();
        }

        private void mve_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Size s = e.NewSize;

            // Only height changes matter, since widths are set by OnSizeChanged. The stack, the
            // parent view and the outer view are then resized in that order.
            if (s.Height != e.PreviousSize.Height)
            {
                RecalcMVEs();
                ParentView.RecalcElement();
                ParentView.ParentAESView.RecalcSize();
            }
        }

        private void MVE_MeasuresChanged(MeasuredValueSummeryElement sender, AssignableCollection data)
        {
            // An empty selection leaves the value unchanged. Otherwise only data[0] is used as the
            // new measure.
            if (data.Count == 0)
                return;

            AssignableCollection newValues = new AssignableCollection();
            Parameter p = Parameter;

            for (int i = 0; i < oMVElements.Count; i++)
            {
                // Reads the value at the same index as the element. This assumes the parameter's
                // list still matches oMVElements one to one.
                MeasuredValue mv = p.Value[i] as MeasuredValue;

                if (object.ReferenceEquals(oMVElements[i], sender))
                {
                    MeasuredValueSummeryElement mve = oMVElements[i] as MeasuredValueSummeryElement;

                    MeasuredValue newMeasuredValue = new MeasuredValue();

                    newMeasuredValue.Parameters[0].Assign(data[0]); //New measure

                    // Members already chosen for this slot carry over into the replacement value.
                    if (mv.Parameters[1].IsAssigned)
                    {
                        newMeasuredValue.Parameters[1].Value.Append(mv.Parameters[1].Value);
                    }

                    // The element is re-keyed to the new value's UniqueID, and both collections
                    // are updated using the old EID so lookups by id still find it.
                    String oldEID = oMVElements[i].EID;

                    mve.EID = newMeasuredValue.UniqueID;

                    oMVElements.UpdateElementEID(mve, oldEID);
                    oObjects.UpdateElementEID(mve, oldEID);

                    newValues.Add(newMeasuredValue);

                    mve.MeasuredValue = newMeasuredValue;
                }
                else
                {
                    newValues.Add(mv);
                }

            }

            // The whole list is reassigned at once. Unchanged slots keep their existing
            // MeasuredValue objects.
            p.Assign(newValues);
            ParentView.ParentAESView.UpdateSlicerValidity();
        }

        private void MVE_MembersChanged(MeasuredValueSummeryElement sender, AssignableCollection data)
        {

            AssignableCollection newValues = new AssignableCollection();
            Parameter p = Parameter;
            
            for (int i = 0; i < oMVElements.Count; i++)
            {
                MeasuredValue mv = p.Value[i] as MeasuredValue;

                if (object.ReferenceEquals(oMVElements[i], sender))
                {
                    MeasuredValueSummeryElement mve = oMVElements[i] as MeasuredValueSummeryElement;

                    MeasuredValue newMeasuredValue = new MeasuredValue();

                    // The measure already chosen for this slot is copied across, and only the
                    // members are replaced by data. Empty data therefore leaves a value with no
                    // members.
                    if (mv.Parameters[0].IsAssigned)
                    {
                        newMeasuredValue.Parameters[0].Assign(mv.Parameters[0].Value.GetActualValues);
                    }

                    int j;
                    for (j = 0; j < data.Count; j++)
                    {
                        // Set items go in as wrappers and anything else is appended directly.
                        if (data[j] is Set)
                        {
                            newMeasuredValue.Parameters[1].Value.AppendWrapper(new IAssignableWrapper[] { data[j] as IAssignableWrapper });
                        }
                        else
                        {
                            newMeasuredValue.Parameters[1].Value.Append(data[j]);
                        }
                    }

                    String oldEID = oMVElements[i].EID;

                    mve.EID = newMeasuredValue.UniqueID;

                    oMVElements.UpdateElementEID(mve, oldEID);
                    oObjects.UpdateElementEID(mve, oldEID);

                    newValues.Add(newMeasuredValue);

                    ((MeasuredValueSummeryElement)mve).MeasuredValue = newMeasuredValue;

                }
                else
                {
                    newValues.Add(mv);
                }

            }

            p.Assign(newValues);
            
        }

        
    }
}
