using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;

using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Commands;

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;


namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors
{
    /// <summary>
    /// Represents the editor of the <see cref="ParameterDocument"/> having an <see cref="EditorType"/> equal to <see cref="EditorTypes.By"/>.
    /// </summary>
    public class ByEditor : GraphicEditorBase
    {
        internal const int cMinWidth = 250;
        /// <summary>
        /// The measures summery elements contained in the editor.
        /// </summary>
        private GraphicElementsCollection oMVElements;
        /// <summary>
        /// The measures summery element the context menu was opened on.
        /// </summary>
        private MeasuredValueSummeryElement oContextMenuElement;
        /// <summary>
        /// Initializes a new instance of the <see cref="ByEditor"/> class.
        /// </summary>
        /// <param name="canvas">The <see cref="Canvas.Canvas"/> which will contain the <see cref="ByEditor"/></param>
        /// <param name="slicer">The <see cref="SlicerElementBase"/> element representing the <see cref="Parameter"/> of the <see cref="SlicerDocument"/> whose <see cref="ParameterDocument"/> will be represented by the created <see cref="ByEditor"/>.</param>
        /// <param name="EID">The element ID of the <see cref="ByEditor"/></param>
        public ByEditor(Canvas canvas, SlicerElementBase slicer, string EID, Prism.Runtime.AES.Host.Environment env, string paramName): base(canvas, slicer, EID, env, paramName)
        {
            // The caption change is made while frozen so that UpdateMinWidth returns early during
            // it; the minimal width is pushed to the parent once, after the caption text is set.
            oFreezed = true;
            oCaption.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors","BY_EDITOR_CAPTION");
            oFreezed = false;
            UpdateMinWidth();
        }


        /// <summary>
        /// Gets a value indicating how many <see cref="MeasuredValueSummeryElement"/> elements are included in the editor.
        /// </summary>
        public int MVCount { get { return oMVElements.Count; } }
        

        /// <summary>
        /// Gets Y position where the carte element should be placed.
        /// </summary>
        protected int FirstMVPosition { get { return oCaption.Bottom+4; } }
        /// <summary>
        /// Recalcs the size and Y position of the measures summery elements.
        /// </summary>
        protected void RecalcMVEs()
        {
            // This assumes at least one element is present, because FirstElement is read without a
            // count check. Only the first element is pinned under the caption, and each later one
            // is stacked 6 pixels below the bottom of the one before it.
            if (oMVElements.FirstElement.Y != FirstMVPosition)
            {
                oMVElements.FirstElement.Y = FirstMVPosition;
            }
            for (int i = 1; i < oMVElements.Count; i++)
            {
                MeasuredValueSummeryElement mve = oMVElements[i] as MeasuredValueSummeryElement;
                // Example: with the caption bottom at 20, the first element sits at Y 24. If it is
                // 30 high, the next one sits at 24 + 30 + 6 = 60.
                mve.Y = oMVElements[i - 1].Bottom + 6;
            }
            SetHeight();
        }
        /// <summary>
        /// Sets the height of the label element based on the presence of measures summery elements.
        /// </summary>
        protected void SetHeight()
        {
            // With no elements, the editor collapses to the caption height, and Height is set
            // through the property rather than through the oSize field.
            if (oMVElements.Count == 0)
            {
                Height = oCaption.Height;
                return;
            }
            // The field is written directly, so the size change event is raised by hand with the
            // old and new size. This keeps listeners informed without going through the Height
            // setter.
            Size oldSize = Size;
            // The 4 pixel bottom margin matches the 4 pixel gap used under the caption in
            // FirstMVPosition.
            oSize.Height = oMVElements.LastElement.Bottom + 4;
            OnSizeChanged(new SizeChangedEventArgs (oldSize,Size));
        }

        /// <summary>
        /// The editor's elements are not touched here. The parameter value is rebuilt without the
        /// element, and the undoable command that results is expected to update the elements
        /// through Assign or UnAssign.
        /// </summary>
        private void TriggerMeasuredValueRemoval(MeasuredValueSummeryElement element)
        {
            if (element == null)
                return;
            //gets the current value of the represented parameter
            ParameterDocument doc = ParentDocument;
            // Values are matched by UniqueID against the element EID, which relies on Assign
            // keeping each element EID equal to the UniqueID of its value.
            IAssignable[] vals_o = doc.Parameter.Value.AsIAssignableArray;
            AssignableCollection vals_new = new AssignableCollection();
            for (int i = 0; i < vals_o.Length; i++)
            {
                //creates a new assignable collection with only the measures not having the id of the removed
                if (!(vals_o[i].UniqueID.Equals(element.EID)))
                {
                    vals_new.Add(vals_o[i]);
                }
            }
            //for the other measured value stores executes the Assign parameter
            if (vals_new.Count > 0)
            {
                AssignParameterCommand cmd = doc.CreateContextCommand("AssignParameter") as AssignParameterCommand;
                cmd.SupportUndo = true;
                cmd.Execute(vals_new);
            }
            else //if not, then executes UnAssignParameter
            {
                UnAssignParameterCommand cmd = doc.CreateContextCommand("UnAssignParameter") as UnAssignParameterCommand;
                cmd.SupportUndo = true;
                cmd.Execute();
            }
        }
        /// <summary>
        /// gets the parent <see cref="SlicerDocument"/> document.
        /// </summary>
        internal SlicerDocument ParentSlicerDocument { get { return oEnv.RDT.GetDocument(oParent.EID) as SlicerDocument; } }
        
        /// <summary>
        /// Removes a <see cref="MeasuredValueSummeryElement"/> from the measures summery elements collection.
        /// </summary>
        /// <param name="mv">The <see cref="MeasuredValueSummeryElement"/> to be removed.</param>
        protected void RemoveMV(MeasuredValueSummeryElement mv)
        {
            // The element is removed from both collections and all four handlers are detached, so
            // that a removed element raises no further layout or value events into this editor.
            oObjects.Remove(mv);
            oMVElements.Remove(mv);            
            mv.MeasureChanged -= new MeasuredValueSummeryElement.AssignableCollectionHandler(this.MVE_MeasuresChanged);
            mv.MembersChanged -= new MeasuredValueSummeryElement.AssignableCollectionHandler(this.MVE_MembersChanged);
            mv.MinimalWidthChanged -= new EventHandler(this.mve_MinimalWidthChanged);
            mv.SizeChanged -= new SizeChangedHandler(this.mve_SizeChanged);            
            // Elements below the removed one are moved up to close the gap, and the height is
            // recalculated.
            RecalcMVEs();
        }
        /// <summary>
        /// Removes the <see cref="MeasuredValueSummeryElement"/> at the specified index in the measures summery elements collection.
        /// </summary>
        /// <param name="index">The index of the <see cref="MeasuredValueSummeryElement"/> to be removed.</param>
        protected void RemoveMVAt(int index)
        {
            RemoveMV(oMVElements[index] as MeasuredValueSummeryElement);
        }
        /// <summary>
        /// Adds a new <see cref="MeasuredValueSummeryElement"/> to the measures summery elements collection.
        /// </summary>
        /// <param name="mv"> an instance of <see cref="MeasuredValue"/> to be added.</param>
        internal void AddMV(MeasuredValue mv)
        {
            AddMV(new MeasuredValueSummeryElement(oCanvas, ParentElement, mv,ParentSlicerDocument, this, ((Hierarchy)ParentDocument).GetEnvironment()));
        }
        /// <summary>
        /// Adds an existing <see cref="MeasuredValueSummeryElement"/> to the measures summery elements collection.
        /// </summary>
        /// <param name="mve">The <see cref="MeasuredValueSummeryElement"/> to be added.</param>
        protected void AddMV(MeasuredValueSummeryElement mve)
        {
            // A new element always goes to the end, 6 pixels below the current last element, or
            // directly under the caption when the list is empty. Only the height is recalculated
            // here, not the positions.
            int top = FirstMVPosition;
            if (oMVElements.Count > 0)
                top = oMVElements.LastElement.Bottom + 6;
            mve.Y = top;
            mve.X = 2;
            mve.Enabled = Enabled;
            // The element is anchored left, right and top, so it stretches with the editor's width
            // while keeping its vertical position.
            mve.Anchor = (AnchorType) ((byte) AnchorType.Left | (byte) AnchorType.Right | (byte) AnchorType.Top);
            mve.SizeChanged += new SizeChangedHandler(this.mve_SizeChanged);
            mve.MeasureChanged += new MeasuredValueSummeryElement.AssignableCollectionHandler(this.MVE_MeasuresChanged);
            mve.MembersChanged += new MeasuredValueSummeryElement.AssignableCollectionHandler(this.MVE_MembersChanged);
            mve.MinimalWidthChanged += new System.EventHandler(this.mve_MinimalWidthChanged);
            // The element must be added to oMVElements, which keeps order and position, and to
            // oObjects, which holds the children. Both collections are later kept in step by EID.
            oMVElements.Add(mve);
            oObjects.Add(mve);
            SetHeight();
        }

        /// <summary>
        /// May be overridden for specifying what happens when mouse up happens on the editor.
        /// </summary>
        protected override void OnMouseUpOnContainer(MouseEventArgs e)
        {
            base.OnMouseUpOnContainer(e);
        }
        /// <summary>
        /// May be overridden for specifying what happens when <see cref="Graphic.Enabled"/> is changed.
        /// </summary>
        protected override void OnEnableChanged(EventArgs e)
        {
            base.OnEnableChanged(e);
            oCaption.Enabled = Enabled;
            for (int i = 0; i < oMVElements.Count; i++)
            {
                oMVElements[i].Enabled = Enabled;
            }        
        }
        /// <summary>
        /// May be overridden for specifying the behavior of <see cref="ByEditor"/> when its <see cref="Graphic.Enabled"/> property changes.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // The children are updated before the base setter runs. OnEnableChanged, if it is
                // raised by the base setter, sets them again along with the caption.
                for (int i = 0; i < oMVElements.Count; i++)
                {
                    oMVElements[i].Enabled = value;
                }
                base.Enabled = value;
            }
        }
        /// <summary>
        /// Gets the parent element as <see cref="SlicerElementBase"/> instance
        /// </summary>
        public SlicerElementBase ParentElement { get { return base.ParentElement as SlicerElementBase; } }
        /// <summary>
        /// May be overridden for specifying behavior of the editor when an item is executed on the context menu.
        /// </summary>
        /// <param name="sender">The sender that rises the event, always the next command which should be executed.</param>
        /// <param name="args">Event arguments which will bring additional information</param>
        /// <returns>True if the selection processing after the execution of this method should continue, false if it should be interupted</returns>
        public override bool OnMenuItemExecuted(object sender, EventArgs args)
        {
            
            PrismContextMenuItem item = (PrismContextMenuItem)(sender);
            string key = (string)item.Key;
            bool baseRealized = false;
            if (key.Equals(Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_AddMeasuredValue))
            {
                ParameterDocument doc = ParentDocument;
                InsertToParameterCommand cmd = doc.CreateContextCommand("InsertToParameter") as InsertToParameterCommand;
                cmd.SupportUndo = true;
                // The new empty measured value is inserted at index Count, which appends it after
                // the existing values. The editor elements appear through the command, not here.
                cmd.Execute(doc.Parameter.Value.Count, new AssignableCollection(new IAssignable[] { new MeasuredValue() }));
                return true;
            }
            else if (key.Equals(Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_RemoveMeasuredValue))
            {
                // Only the element captured when the context menu was built is removed. If no
                // element was under the cursor, nothing happens.
                if (oContextMenuElement != null)
                    TriggerMeasuredValueRemoval(oContextMenuElement);
                return true;
            }
            else
            {
                baseRealized = base.OnMenuItemExecuted(sender, args);
                // Commands the base does not handle are passed on to the element the menu was
                // opened on. The captured element is cleared afterwards, but only on this path.
                if (!baseRealized && oContextMenuElement != null)
                    baseRealized = oContextMenuElement.OnMenuItemExecuted(sender, args);
                oContextMenuElement = null;
                return baseRealized;
            }
        }
        /// <summary>
        /// Gets an instance of <see cref="ItemsCollection"/> specifying the appropriate content menu from the editor.
        /// </summary>
        public override ItemsCollection ContextMenu
        {
            get
            {
                // The captured element is reset every time the menu is built, so a stale element
                // from an earlier menu can never be targeted.
                oContextMenuElement = null;
                ItemsCollection menu = new ItemsCollection();
                menu.Add(new PrismContextMenuItem(Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_AddMeasuredValue, Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_AddMeasuredValue));                
                if (CurrentObject != null)
                { 
                    if (CurrentObject is MeasuredValueSummeryElement)
                        oContextMenuElement = CurrentObject as MeasuredValueSummeryElement;
                }
                // Remove is offered only when more than one value exists, so this menu never
                // removes the last value.
                if (oMVElements.Count > 1 && oContextMenuElement != null)
                    menu.Add(new PrismContextMenuItem(Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_RemoveMeasuredValue, Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_RemoveMeasuredValue));
                return menu;
            }
        }

        /// <summary>
        /// Gets teh <see cref="EditorType"/> of the current instance.
        /// </summary>
        public override EditorTypes EditorType { get { return EditorTypes.By; } }
        /// <summary>
        /// Gets a value indicating whether an assignment is to be done for the editor.
        /// </summary>
        public override bool IsAssigned { get { return oMVElements.Count > 0; } }
        /// <summary>
        /// Implements the behavior of the editor while unassigning one or more objects from it.
        /// </summary>
        public override void UnAssign()
        {
            // Only the elements are dropped here. Their event handlers stay attached, unlike in
            // RemoveMV.
            for (int i = 0; i < oMVElements.Count; i++)
                oObjects.Remove(oMVElements[i]);
            oMVElements.Clear();
            SetHeight();
        }
        /// <summary>
        /// May be overridden for specifying the behavior of the current document while an "Assign" command related to it is being executed.
        /// </summary>
        /// <param name="values">The <see cref="Array"/> of <see cref="IAssignable"/>s retrieved as the result of the related "Assign" command.</param>
        /// <param name="cmd">The associated command</param>
        public override void Assign(object[] values, Runtime.AES.Commands.ICommand cmd)
        {
            bool contains = false;
            int i = 0;

            // remove mvs which are over the number of those in new value
            while (values.Length < oMVElements.Count)
            {
                contains = false;
                for (int j = 0; j < values.Length; j++)
                    if ((values[j] as IAssignable).UniqueID.Equals(oMVElements[i].EID))
                    {
                        contains = true;
                        break;
                    }
                if (!contains)
                    RemoveMVAt(i);
                else
                    i++;
            }
            // update mv eids (if any new comes to be in a place of an old one) 
            string eid;
            // Surplus elements take over new UniqueIDs by position. This lets an existing element
            // be reused instead of being rebuilt, and both collections are re-keyed under the new
            // EID.
            for (int j = 0; j < values.Length; j++)
            {
                eid = (values[j] as IAssignable).UniqueID;
                if ((j < oMVElements.Count) && (!oMVElements.Contains(eid)))
                {
                    MeasuredValueSummeryElement mv = oMVElements[j] as MeasuredValueSummeryElement;
                    string oldId = mv.EID;
                    mv.EID = eid;
                    oMVElements.UpdateElementEID(mv, oldId);
                    oObjects.UpdateElementEID(mv, oldId);
                }
            }
            // add all mvs from new value that are not already there (by eid)
            for (int j = 0; j < values.Length; j++)
            {
                eid = (values[j] as IAssignable).UniqueID;
                if (!oMVElements.Contains(eid))
                {
                    AddMV(new MeasuredValueSummeryElement(oCanvas, ParentElement, values[j] as MeasuredValue,  ParentSlicerDocument, this, ((Hierarchy)ParentDocument).GetEnvironment()));
                }
            }
            // put correct value into mvs 
            oFreezed = true;
            for (int j = 0; j < values.Length; j++)
            {
                eid = (values[j] as IAssignable).UniqueID;
                    (oMVElements[eid] as MeasuredValueSummeryElement).AssignMeasuredValue(values[j] as  MeasuredValue);
            }
            oFreezed = false;
        }

        protected override void InitEditorElement(ParameterizedElementBase parent)
        {
            oMVElements = new GraphicElementsCollection ();
        }

        public override void UpdateMinWidth()
        {
            if (oFreezed) return;
            // The minimal width is fixed at 250. The parent is notified only the first time it
            // differs from the stored value, so repeated change events cost nothing.
            if (cMinWidth != oMinWidth)
            {
                oMinWidth = cMinWidth;
                ParentElement.UpdateMinimalWidth(cMinWidth, this);
            }
        }

        private void mve_MinimalWidthChanged(object sender, EventArgs e)
        {
            UpdateMinWidth();
        }
        private void mve_SizeChanged(object sender, LanveRel.Visualization.Canvas.Common.SizeChangedEventArgs e)
        {
            Size size = e.NewSize;
            // Only height changes affect the vertical stacking, so width-only changes are ignored.
            if (size.Height == e.PreviousSize.Height)
                return;
            RecalcMVEs();
        }
        private void MVE_MeasuresChanged(MeasuredValueSummeryElement sender, AssignableCollection data)
        {
            if (oFreezed) return;
            ParameterDocument doc = ParentDocument;
            AssignableCollection assignables = new AssignableCollection();
            // An empty selection is ignored, and only data[0] is used as the measure.
            if (data.Count == 0) return;
            for (int i = 0; i < oMVElements.Count; i++)
            {
                // The parameter value is indexed by element position, which assumes the element
                // order matches the order of the value.
                MeasuredValue mvOld = doc.Parameter.Value[i] as MeasuredValue;
                if (oMVElements[i] == sender)
                {
                    MeasuredValueSummeryElement mve = oMVElements[i] as MeasuredValueSummeryElement;
                    MeasuredValue newMV = new MeasuredValue();
                    // A new MeasuredValue is built, which gets a new UniqueID. The element is
                    // re-keyed to it before the command runs, so Assign finds it by EID and does
                    // not recreate it.
                    newMV.Parameters[0].Assign(data[0]);
                    if (mvOld.Parameters[1].IsAssigned)
                        newMV.Parameters[1].Value.AppendWithWrappers(mvOld.Parameters[1].Value.GetValuesWithWrappers);
                    string oldMveEid = oMVElements[i].EID;

                    mve.EID = newMV.UniqueID;
                    oMVElements.UpdateElementEID(mve, oldMveEid);
                    oObjects.UpdateElementEID(mve, oldMveEid);
                    assignables.Add(newMV);
                }
                else
                {
                    assignables.Add(mvOld);
                }
            }
            // The freeze stays on during the command, so this editor's own change handlers ignore
            // the change the command causes.
            oFreezed = true;
            AssignParameterCommand cmd = doc.CreateContextCommand("AssignParameter") as AssignParameterCommand;
            cmd.SupportUndo = true;
            cmd.Execute(assignables);
            oFreezed = false;
        }
        private void MVE_MembersChanged(MeasuredValueSummeryElement sender, AssignableCollection data)
        {
            if (oFreezed) return;
            ParameterDocument doc = ParentDocument;
            AssignableCollection assignables = new AssignableCollection();
            for (int i = 0; i < oMVElements.Count; i++)
            {
                MeasuredValue mvOld = doc.Parameter.Value[i] as MeasuredValue;
                if (oMVElements[i] == sender)
                {
                    MeasuredValueSummeryElement mve = oMVElements[i] as MeasuredValueSummeryElement;
                    MeasuredValue newMV = new MeasuredValue();
                    // The existing measure in Parameters[0] is kept, and only the members in
                    // Parameters[1] are replaced with the data.
                    if (mvOld.Parameters[0].IsAssigned)
                        newMV.Parameters[0].Assign(mvOld.Parameters[0].Value.GetActualValues);
                    newMV.Parameters[1].Value.AppendWithWrappers(data);
                    string oldMveEid = oMVElements[i].EID;
                    mve.EID = newMV.UniqueID;
                    oMVElements.UpdateElementEID(mve, oldMveEid);
                    oObjects.UpdateElementEID(mve, oldMveEid);
                    assignables.Add(newMV);
                    mve.MeasuredValue = newMV; // this partly redefines assignment provided by assigning above, to ensure proper indexing.
                }
                else
                {
                    assignables.Add(mvOld);
                }
            }
            oFreezed = true;
            AssignParameterCommand cmd = doc.CreateContextCommand("AssignParameter") as AssignParameterCommand;
            cmd.SupportUndo = true;
            cmd.Execute(assignables);
            oFreezed = false;
        }
    }
}
