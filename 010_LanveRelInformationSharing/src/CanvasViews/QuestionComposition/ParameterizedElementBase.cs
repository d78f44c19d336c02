/*
 * Hosts a vertical stack of parameter editors on a canvas element, lays them out below a header,
 * and keeps the element's size in step with the editors and with its backing element document.
 * LoadDocument clears everything and calls PreLoadDocument. It then lets a subclass build editors
 * through CreateEditor, applies values already assigned to parameters, and finishes with
 * PostLoadDocument and UpdateEditors. InsertEditor, RemoveEditor and RecalcElement keep each
 * editor's list position, index and location consistent. Size changes flow both ways:
 * editor_SizeChanged pushes later editors down and grows the element, while OnSizeChanged
 * stretches editors to the new width and writes the size back to the document. The shared isIn
 * flag stops these two handlers from feeding each other.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Edges;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSharing.Dialogs;

using Prism.Libraries.QuestionComposition.Data.Parameterization;


using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition
{
    /// <summary>
    /// Represents a graphic element that is describing parameterized queries, i.e. <see cref="ByElement"/>, <see cref="FromElement"/>, <see cref="FilterElement"/>, and <see cref="RestrictToLevelsElement"/>.
    /// Its function is an element that has a collection of <see cref="Editors.GraphicEditorBase"/> elements.
    /// </summary>
    public abstract class ParameterizedElementBase : TitledMovableElement
    {
        /// <summary>
        /// Default gaps between editors and the element edges. They are copied into the instance
        /// fields below, which the layout code actually reads.
        /// </summary>
        protected const int cEditorVDistance = 6;
        protected const int cEditorHDistance = 6;

        /// <summary>
        /// Y coordinate where the header ends. The first editor starts half a vertical gap below
        /// it, and the control box is centred in the band above it.
        /// </summary>
        internal abstract int HeaderBottom { get; }

        protected int oEditorHDistance = cEditorHDistance;
        protected int oEditorVDistance = cEditorVDistance;
        /// <summary>
        /// Minimal element width as derived by UpdateMinimalWidth. ClearEditors resets it to 0, and
        /// MaxSize uses twice this value.
        /// </summary>
        protected int oMinWidth = 250;
        protected EditorTypes oEditorTypes;

        #region Private Attributes

        /// <summary>
        /// Editors in display order. Each one is also added to the element's child objects through
        /// Add, so removal has to touch both collections.
        /// </summary>
        protected GraphicElementsCollection oEditors;

        /// <summary>
        /// Brushes for the separator lines drawn between editors in DrawObjectBody. They are not
        /// assigned in this class.
        /// </summary>
        protected LinearGradientBrush oSeperatorsLightBrush;
        protected LinearGradientBrush oSeperatorsDarkBrush;

        protected Environment oEnv;
        protected int oPreviousHeight;

        /// <summary>
        /// The editor whose reported minimal width set oMinWidth. Only this editor may lower the
        /// minimum (see UpdateMinimalWidth).
        /// </summary>
        internal IMinimizableElement oCurrMinWidthElement;

        /// <summary>
        /// Raised only for the duration of resizes made by this class itself, in UpdateMinimalWidth
        /// and InternalResize.
        /// </summary>
        protected bool oInternalResize = false;

        #endregion // Private Attributes
        #region Constructors
        /// <summary>
        /// Creates an instance of <see cref="ParameterizedElementBase"/>.
        /// </summary>
        /// <param name="canvas">The canvas that the element is draw upon.</param>
        /// <param name="env">The environment.</param>
        /// <param name="eid">The element document id.</param>
        public ParameterizedElementBase(Canvas canvas, Environment env, string eid) : base(canvas, eid)
        {
            this.oEnv = env;
            this.oEditors = new GraphicElementsCollection();
        }

        #endregion // Constructors

        #region Public Properties
        /// <summary>
        /// Disposes the instance of <see cref="ParameterizedElementBase"/> and removes it from the canvas.
        /// </summary>
        public override void Dispose()
        {
            if (Disposed)
            {
                return;
            }

            // After this, Editors returns null.
            oEditors = null;

            base.Dispose();
        }

        internal virtual EditorTypes GetEditorsTypes
        {
            get
            {
                return this.oEditorTypes;
            }
        }

        /// <summary>
        /// Gets the parent of this graphic element.
        /// </summary>
        public IParameterizedDocument ParentDocument
        {
            get
            {
                // Resolved through the environment's RDT on every call. It is null when the
                // document with this EID is not an IParameterizedDocument.
                return this.oEnv.RDT.GetDocument(EID) as IParameterizedDocument;
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="Editors.GraphicEditorBase"/> elements.
        /// </summary>
        public GraphicElementsCollection Editors
        {
            get
            {
                return this.oEditors;
            }
        }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Adds an editor to the <see cref="Editors"/> collection.
        /// </summary>
        /// <param name="editor">The <see cref="Editors.GraphicEditorBase"/> to push.</param>
        internal void AddEditor(GraphicEditorBase editor)
        {
            // Inserting at Count appends the editor at the end of the list.
            this.InsertEditor(Math.Max(this.oEditors.Count, 0), editor);
        }

        /// <summary>
        /// Inserts an editor to the <see cref="Editors"/> collection.
        /// </summary>
        /// <param name="index">The <see cref="Editors.GraphicEditorBase"/> index to have.</param>
        /// <param name="editor">The <see cref="Editors.GraphicEditorBase"/> to insert.</param>
        internal void InsertEditor(int index, GraphicEditorBase editor)
        {
            if (editor == null)
            {
                return;
            }

            // The editor is added to the drawn child objects before the list check, so it becomes
            // part of the element even when it is already listed.
            this.Add(editor);

            // An editor already in the list is not inserted twice, but it is still re-indexed,
            // re-positioned and subscribed to again below.
            if (!this.oEditors.Contains(editor))
            {
                this.oEditors.Insert(index, editor);
            }
            editor.SetIndex(index);
            // GetEditorLocation returns Point.Empty for indexes outside the list, so the editor
            // must already be inserted at this point.
            editor.Location = this.GetEditorLocation(index);
            // Example: with an element width of 250, editor X of 6 and gap of 6, the editor width
            // is 238.
            editor.Width = this.GetEditorWidth(editor);

            // Lets a growing or shrinking editor move the editors after it (see
            // editor_SizeChanged).
            editor.SizeChanged += new SizeChangedHandler(this.editor_SizeChanged);

            this.RecalcElement();
        }

        /// <summary>
        /// Removes an editor from the <see cref="Editors"/> collection.
        /// </summary>
        /// <param name="editor">The <see cref="Editors.GraphicEditorBase"/> to remove.</param>
        internal void RemoveEditor(GraphicEditorBase editor)
        {
            if (editor == null)
            {
                return;
            }

            this.Remove(editor);

            // The index is read before the editor leaves the list, so the editors that followed it
            // can be renumbered.
            int oldIndex = this.oEditors.IndexOf(editor);

            this.oEditors.Remove(editor);
            // Each editor after the removed one moves up one slot and receives its new index.
            for (int i = oldIndex; i < this.oEditors.Count; i++)
            {
                (this.oEditors[i] as GraphicEditorBase).SetIndex(i);
            }
            this.RecalcElement();
        }

        /// <summary>
        /// Removes all editors from <see cref="Editors"/> collection.
        /// </summary>
        internal void ClearEditors()
        {
            this.oCurrMinWidthElement = null;
            // Resets the minimal-width tracking so editors added later rebuild it from nothing.
            this.oMinWidth = 0;
            while (this.oEditors.Count > 0)
            {
                // Removes each editor from the drawn child objects and from the list, always
                // taking the first entry until none are left.
                this.oObjects.Remove(this.oEditors[0]);
                this.oEditors.RemoveAt(0);
            }
            this.RecalcElement();
        }

        /// <summary>
        /// Gets a <see cref="Editors.GraphicEditorBase"/> for a specified element document id.
        /// </summary>
        /// <param name="eid">An element document id.</param>
        /// <returns>The <see cref="Editors.GraphicEditorBase"/> that corresponds with the specified element document id.</returns>
        internal GraphicEditorBase GetEditorByEID(string eid)
        {
            if (eid == null)
            {
                throw new NullReferenceException();
            }
            // The collection is looked up by EID string. An unknown EID yields null rather than an
            // exception.
            if (!this.oEditors.Contains(eid))
            {
                return null;
            }
            return this.oEditors[eid] as GraphicEditorBase;
        }

        /// <summary>
        /// Gets a <see cref="Editors.GraphicEditorBase"/> for a specified name.
        /// </summary>
        /// <param name="name">The editor name.</param>
        /// <returns>The <see cref="Editors.GraphicEditorBase"/> that corresponds with the specified name.</returns>
        internal GraphicEditorBase GetEditor(string name)
        {
            if (name == null)
            {
                throw new NullReferenceException();
            }
            // Linear search using an exact, case-sensitive match on ParameterName. The first match
            // wins, and null is returned when none matches.
            foreach (GraphicEditorBase editor in this.oEditors)
            {
                // If this is the editor we were looking for
                if (editor.ParameterName.Equals(name))
                {
                    return editor;
                }
            }
            return null;
        }

        #endregion // Public Methods



        #region Protected Methods

        /// <summary>
        /// Called when an editor (caller) reports its own minimal width. Returns true only when
        /// oMinWidth changed. A larger value is always taken. A smaller value is taken only from
        /// the editor that currently defines the minimum, in which case the minimum is rebuilt from
        /// all editors.
        /// </summary>
        internal virtual bool UpdateMinimalWidth(int newMinWidth, IMinimizableElement caller)
        {
            // Nothing changes while Layout is false.
            if (!Layout)
            {
                return false;
            }
            // Adds a gap on each side, then snaps the result through Canvas.CeilToGridSize with a
            // grid of 8.
            newMinWidth += this.oEditorHDistance * 2;
            newMinWidth = Canvas.CeilToGridSize(newMinWidth, 8);

            // Example: editor A set the minimum, and editor B reports a smaller width. B is
            // ignored. If A reports a smaller width instead, the loop below recomputes the
            // minimum.
            if (newMinWidth < this.oMinWidth && caller != this.oCurrMinWidthElement)
            {
                return false;
            }

            if (newMinWidth < this.oMinWidth)
            {
                newMinWidth = 0;
                int curr_width = 0;
                // Takes the largest editor MinWidth plus two gaps across all editors. The
                // rescanned value is not passed through CeilToGridSize.
                for (int i = 0; i < this.oEditors.Count; i++)
                {
                    curr_width = (this.oEditors[i] as GraphicEditorBase).MinWidth + this.oEditorHDistance * 2;
                    if (curr_width > newMinWidth)
                    {
                        newMinWidth = curr_width;
                        caller = this.oEditors[i] as IMinimizableElement;
                    }
                }
            }
            else
            {
                // An equal or larger width makes this caller the editor that defines the minimum.
                this.oCurrMinWidthElement = caller;
            }

            int difference = 0;
            difference = newMinWidth - this.oMinWidth;
            if (difference == 0)
            {
                return false;
            }
            this.oMinWidth = newMinWidth;

            // The element is only ever widened here, never narrowed. Freezed is saved, set and
            // restored around the change, the same pattern used in RecalcElement and
            // editor_SizeChanged.
            if (Width < this.oMinWidth)
            {
                bool freeze = Freezed;
                Freezed = true;
                this.oInternalResize = true;
                Width = this.oMinWidth;
                this.oInternalResize = false;
                Freezed = freeze;
            }
            return true;
        }

        protected virtual int GetEditorWidth(GraphicEditorBase editor)
        {
            // Fills the element from the editor's X to one gap short of the right edge.
            return this.Width - editor.X - this.oEditorHDistance;
        }
        /// <summary>
        /// Restacks every editor, renumbers indexes that drifted, and fits the element height to
        /// the last editor. Does nothing while minimized or when there are no editors.
        /// </summary>
        internal virtual void RecalcElement()
        {
            if (!this.Minimized && this.oEditors.Count > 0)
            {
                bool freeze = Freezed;
                Freezed = true;

                for (int i = 0; i < this.oEditors.Count; i++)
                {
                    GraphicEditorBase editor = this.Editors[i] as GraphicEditorBase;
                    editor.Location = this.GetEditorLocation(i);
                    if (editor.Index != i)
                    {
                        editor.SetIndex(i);
                    }
                }

                // Example: the last editor's bottom is 120 and the gap is 6. That gives 126, plus
                // another 6 for two or more editors, making 132 before CeilToGridSize with a grid
                // of 8 is applied.
                int maxH = oEditors.LastElement.Bottom + this.oEditorVDistance;
                if (oEditors.Count > 1)
                {
                    maxH += this.oEditorVDistance;
                }
                maxH = LanveRel.Visualization.Canvas.Canvas.CeilToGridSize(maxH, 8);

                if (maxH != this.Height)
                {
                    int prev = this.Height;
                    // The height is written to oSize directly, and the size-changed event is
                    // raised by hand with the old height and unchanged width.
                    this.oSize.Height = maxH;

                    OnSizeChanged(new SizeChangedEventArgs(new Size(this.Width, prev), this.Size));
                }

                Freezed = freeze;
            }
        }

        /// <summary>
        /// The first editor sits half a gap below the header (HeaderBottom 24 gives Y = 27). Each
        /// other editor sits one gap below the nearest visible editor before it.
        /// </summary>
        protected virtual Point GetEditorLocation(int index)
        {
            if (index < 0 || index >= this.oEditors.Count)
            {
                return Point.Empty;
            }
            int Y = HeaderBottom + this.oEditorVDistance / 2, X = this.oEditorHDistance;

            if (index > 0)
            {
                int i = index - 1;
                // Walks back over hidden editors but stops at index 0, so editor 0 is used even
                // when it is hidden.
                while (!this.oEditors[i].Visible && i > 0)
                {
                    i--;
                }
                Y = this.oEditors[i].Bottom + this.oEditorVDistance;
            }
            return new Point(X, Y);
        }

        /// <summary>
        /// An unassigned parameter clears its editor. An assigned one goes through AssignParam,
        /// which also refreshes the editors.
        /// </summary>
        internal virtual void RefreshParam(IParameterizedDocument doc, ParameterDocument param, ICommand cmd)
        {
            if (!param.Parameter.IsAssigned)
            {
                GetEditor(param.Parameter.Name).UnAssign();
            }
            if (param.Parameter.IsAssigned)
            {
                AssignParam(doc, param, cmd);
            }
        }

        /// <summary>
        /// Clears the editor only if the parameter really is unassigned, then always calls
        /// UpdateEditors.
        /// </summary>
        internal virtual void UnAssignParam(IParameterizedDocument doc, ParameterDocument param, ICommand cmd)
        {
            if (!param.Parameter.IsAssigned)
            {
                GetEditor(param.Parameter.Name).UnAssign();
            }
            this.UpdateEditors(doc);
        }
        /// <summary>
        /// When the parameter is unassigned this delegates to UnAssignParam, which already calls
        /// UpdateEditors, so UpdateEditors runs twice on that path.
        /// </summary>
        internal virtual void AssignParam(IParameterizedDocument doc, ParameterDocument param, ICommand cmd)
        {
            if (param.Parameter.IsAssigned)
            {
                // The parameter's values, wrappers included, are handed over as an array together
                // with the command that caused the change.
                GetEditor(param.Parameter.Name).Assign(param.Parameter.Value.GetValuesWithWrappers.ToArray(), cmd);
            }
            else
            {
                UnAssignParam(doc, param, cmd);
            }
            this.UpdateEditors(doc);
        }

        /// <summary>
        /// Subclass hook that runs after the element is reset and its EID set, and before any
        /// editor is created.
        /// </summary>
        internal abstract void PreLoadDocument(IParameterizedDocument doc);

        public virtual void LoadDocument(IParameterizedDocument doc)
        {
            this.oEditorTypes = EditorTypes.None;
            // Size, editors, title and editor types are reset so the element is rebuilt entirely
            // from the new document.
            this.oSize = Size.Empty;
            this.ClearEditors();
            this.Title = string.Empty;
            // The EID is set before the hooks run, so ParentDocument and RDT lookups inside them
            // resolve the new document.
            this.EID = doc.DID;
            this.PreLoadDocument(doc);
            for (int i = 0; i < doc.Children.Count; i++)
            {
                // The return value is ignored. An editor only appears in the list if the override
                // adds it, for example with AddEditor.
                this.CreateEditor(doc, doc.Children[i] as ParameterDocument);
            }

            for (int i = 0; i < this.oEditors.Count; i++)
            {
                GraphicEditorBase editor = this.oEditors[i] as GraphicEditorBase;
                // Each editor's EID must match the DID of a child parameter document of doc.
                Parameter param = (doc.Children[editor.EID] as ParameterDocument).Parameter;
                if (param.IsAssigned)
                {
                    // Values loaded from the document are assigned without a command.
                    editor.Assign(param.Value.GetValuesWithWrappers.ToArray(), null);
                }
            }

            this.PostLoadDocument(doc);

            this.UpdateEditors(doc);
        }

        /// <summary>
        /// The base creates nothing.
        /// </summary>
        protected virtual GraphicEditorBase CreateEditor(IParameterizedDocument doc, ParameterDocument param)
        {
            return null;
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);

            // Marks that editor size changes caused by the width update below should be ignored by
            // editor_SizeChanged.
            this.isIn = true;

            bool doRecalc = false;

            if (!this.Minimized)
            {
                // Example: an element width of 250 with a gap of 6 gives editors 238 wide.
                int newWidth = this.Width - 2 * this.oEditorHDistance;
                for (int i = 0; i < this.oEditors.Count; i++)
                {
                    if (this.oEditors[i].Width != newWidth)
                    {
                        int oldHeight = this.oEditors[i].Height;
                        this.oEditors[i].Width = newWidth;
                        // An editor that reflowed to a different height requires the stack to be
                        // laid out again.
                        if (this.oEditors[i].Height != oldHeight)
                        {
                            doRecalc = true;
                        }
                    }
                }

                // A lone editor fills the element vertically. For example, a height of 200, editor
                // Y of 27 and gap of 6 gives an editor height of 167.
                if (this.oEditors.Count == 1)
                {
                    if (e.PreviousSize.Height != e.NewSize.Height)
                    {
                        int newHeight = this.Height - this.oEditors.FirstElement.Y - this.oEditorVDistance;
                        if (newHeight != this.oEditors.FirstElement.Height)
                        {
                            this.oEditors.FirstElement.Height = newHeight;
                        }
                    }
                }
            }

            this.isIn = false;

            if (doRecalc)
            {
                this.RecalcElement();
            }

            // The size is written back to the element document unless the element is minimized,
            // has no EID or is scaling, and only when the size differs.
            if (!this.Minimized && this.EID != null && !this.IsScaling)
            {
                ElementDocument elemDoc = oEnv.RDT.GetDocument(this.EID) as ElementDocument;
                if (!elemDoc.Size.Equals(this.Size))
                {
                    elemDoc.SetSize(this.Size, true);
                }
            }
        }

        protected override void OnMouseDownOnElement(MouseElementEventArgs e, MouseEventArgs originalEvent)
        {
            // The same filter is used by all four mouse handlers. While minimized, events from
            // editors are dropped. Otherwise only visible elements pass.
            if ((this.Minimized && !(e.Element is GraphicEditorBase)) || (!this.Minimized && e.Element.Visible))
            {
                base.OnMouseDownOnElement(e, originalEvent);
            }
        }

        protected override void OnMouseUpOnElement(MouseElementEventArgs e)
        {
            if ((this.Minimized && !(e.Element is GraphicEditorBase)) || (!this.Minimized && e.Element.Visible))
            {
                base.OnMouseUpOnElement(e);
            }
        }

        protected override void OnMouseEnterElement(ElementEventArgs e)
        {
            if ((this.Minimized && !(e.Element is GraphicEditorBase)) || (!this.Minimized && e.Element.Visible))
            {
                base.OnMouseEnterElement(e);
            }
        }

        protected override void OnMouseLeaveElement(ElementEventArgs e)
        {
            // The current object is cleared even when the leave event itself is filtered out.
            this.oCurrentObject = null;

            if ((this.Minimized && !(e.Element is GraphicEditorBase)) || (!this.Minimized && e.Element.Visible))
            {
                base.OnMouseLeaveElement(e);
            }
        }

        /// <summary>
        /// Draws nothing until a document id is set.
        /// </summary>
        protected override void DrawElements(ExtendedGraphics eg)
        {
            if (this.EID == null || this.EID.Equals(string.Empty))
            {
                return;
            }

            Rectangle invalidRect = eg.ClipRectangle;
            Matrix matrix = eg.Graphics.Transform;

            // Each child except hot spots is drawn when rendering or when it meets the clip
            // rectangle, and only if it passes the same visibility rule as the mouse handlers. It
            // is drawn in its own coordinates, and the saved transform is restored after each
            // child.
            for (int i = 0; i < this.oObjects.Count; i++)
            {
                if (oObjects[i] is HotSpot)
                {
                    continue;
                }
                Rectangle rect = this.oObjects[i].GetInvalidationRectangle();
                if ((IsRendering || rect.IntersectsWith(invalidRect)) && 
                    ((this.Minimized && !(this.oObjects[i] is GraphicEditorBase)) || 
                    (!this.Minimized && this.oObjects[i].Visible)))
                {
                    eg.Graphics.TranslateTransform(this.oObjects[i].X, this.oObjects[i].Y);

                    this.oObjects[i].Draw(eg);

                    // Restore transform
                    eg.Graphics.Transform = matrix;
                }
            }
        }

        /// <summary>
        /// Gets where the control box location on the element.
        /// </summary>
        protected override Point ControlBoxLocation
        {
            get
            {
                if (oControlBox == null)
                {
                    return Point.Empty;
                }
                // In right-to-left layout the box sits at X 0. Otherwise it sits 3 pixels inside
                // the right edge and is centred in the header. Example: width 250, box 16 by 16,
                // HeaderBottom 24 gives (231, 4).
                return new Point(IsRightToLeft() ? 0 : this.Width - oControlBox.Width - 3, (this.HeaderBottom - oControlBox.Height) / 2);
            }
        }

        protected override void OnMinimizedChanged()
        {
            base.OnMinimizedChanged();

            ElementDocument doc = oEnv.RDT.GetDocument(this.EID) as ElementDocument;
            // The minimized state is stored in the document before the layout changes.
            doc.SetIsMinimized(this.Minimized, true);

            if (this.Minimized)
            {
                // Minimized editors are taken out of the drawn objects but stay in oEditors, so
                // restoring can add them back.
                for (int i = 0; i < this.oEditors.Count; i++)
                {
                    if (oObjects.Contains(this.oEditors[i]))
                    {
                        oObjects.Remove(oEditors[i]);
                    }
                }

                // If the document has no stored height yet, the minimized size becomes the header
                // plus 3 pixels.
                if (doc.CurrentSize.Height == 0)
                {
                    doc.SetMinimizedSize(new Size(this.Width, this.HeaderBottom + 3), true);
                }
            }
            else
            {
                // Restoring re-adds missing editors and re-positions each one, since locations
                // depend on visibility.
                for (int i = 0; i < this.oEditors.Count; i++)
                {
                    if (!this.oObjects.Contains(this.oEditors[i]))
                    {
                        oObjects.Add(this.oEditors[i] as GraphicEditorBase);
                    }
                    this.oEditors[i].Location = this.GetEditorLocation(i);
                }
            }
            // In both states the final size comes from the document's CurrentSize.
            this.Size = doc.CurrentSize;
        }

        /// <summary>
        /// The second-to-last entry of parentsCollection picks the entry that absorbs the resize
        /// delta. A FilterEditor picks index 0, while From, RestrictToLevels and By editors pick
        /// index 1. Any other type leaves sizes unchanged. The collection needs at least two
        /// entries.
        /// </summary>
        public override void InternalResize(GraphicElementsCollection parentsCollection, int dx, int dy)
        {
            this.oInternalResize = true;
            GraphicEditorBase lastEditor = parentsCollection[parentsCollection.Count - 2] as GraphicEditorBase;

            if (lastEditor is FromEditor)
            {
                parentsCollection[1].Size += new Size(dx, dy);
            }
            else if (lastEditor is RestrictToLevelsEditor)
            {
                parentsCollection[1].Size += new Size(dx, dy);
            }
            else if (lastEditor is FilterEditor)
            {
                parentsCollection[0].Size += new Size(dx, dy);
            }
            else if (lastEditor is ByEditor)
            {
                parentsCollection[1].Size += new Size(dx, dy);
            }
            this.oInternalResize = false;
        }

        /// <summary>
        /// Width is twice the minimal width. With exactly one editor, the height follows that
        /// editor's MaxHeight plus its Y and one gap, and the width becomes 500.
        /// </summary>
        public override Size MaxSize
        {
            get
            {
                int w = this.oMinWidth * 2;
                int h = this.oSize.Height;
                if (this.oEditors.Count == 1)
                {
                    GraphicEditorBase editor = this.oEditors.FirstElement as GraphicEditorBase;
                    h = editor.MaxHeight + editor.Y + this.oEditorVDistance;
                    w = 500;
                }

                return new Size(w, h);
            }
        }

        /// <summary>
        /// Width is the minimal width. When not minimized and holding one editor, the height
        /// follows that editor's MinHeight plus its Y and one gap.
        /// </summary>
        public override Size MinSize
        {
            get
            {
                int w = this.oMinWidth;
                int h = this.oSize.Height;
                if (!this.Minimized && this.oEditors.Count == 1)
                {
                    GraphicEditorBase editor = this.oEditors.FirstElement as GraphicEditorBase;
                    h = editor.MinHeight + editor.Y + this.oEditorVDistance;
                }
                return new Size(w, h);
            }
        }

        protected override void oTitleBox_FocusLost(object sender, EventArgs e)
        {
            // A non-empty, changed title is applied through the document's Document_Rename
            // command. Anything else puts the current Title back into the box.
            if (this.oTitleBox.Text != null && !this.oTitleBox.Text.Equals(string.Empty) && !this.Title.Equals(this.oTitleBox.Text))
            {
                (((oEnv.RDT.GetDocument(this.EID) as ElementDocument).CreateContextCommand("Document_Rename")) as RenameDocumentCommand).Execute(this.oTitleBox.Text);
            }
            else
            {
                this.oTitleBox.Text = this.Title;
            }
        }

        /// <summary>
        /// Separators appear only with two or more editors and while not minimized. Under each
        /// visible editor except the last, a dark line is drawn half a gap below its bottom with a
        /// light line one pixel lower, inset two gaps from each side.
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            if (this.oEditors.Count > 1)
            {
                Pen lightPen = new Pen(this.oSeperatorsLightBrush, 1);
                Pen darkPen = new Pen(this.oSeperatorsDarkBrush, 1);
                int xLeft = this.oEditorHDistance * 2;
                int xRight = this.Width - xLeft;

                int curr_y = 0;

                if (!this.Minimized)
                {
                    for (int i = 0; i < oEditors.Count - 1; i++)
                    {
                        curr_y = oEditors[i].Bottom + oEditorVDistance / 2;
                        if (oEditors[i].Visible)
                        {
                            eg.Graphics.DrawLine(darkPen, xLeft, curr_y, xRight, curr_y);
                            eg.Graphics.DrawLine(lightPen, xLeft, curr_y + 1, xRight, curr_y + 1);
                        }
                    }
                }
                // Both pens are disposed here.
                lightPen.Dispose();
                darkPen.Dispose();
            }
        }

        protected override void OnCloseButtonClicked()
        {            
            Canvas.Cursor = Cursors.Default;

            // Removal goes through the parent question document's RemoveElements command, with
            // this element's EID as the only item.
            RemoveElementsCommand cmd = ((ParentDocument.Parent as QuestionDocument).CreateContextCommand("RemoveElements")) as RemoveElementsCommand;
            cmd.Execute(new string[] { this.EID });  
        }

        protected virtual void ExpandCollapseButton_Clicked(object sender, EventArgs e)
        {
            Minimized = !Minimized;
        }

        /// <summary>
        /// Re-entrancy guard shared by OnSizeChanged and editor_SizeChanged.
        /// </summary>
        protected bool isIn = false;
        /// <summary>
        /// Reacts to one editor's size change. It moves the editors after it, lays the element out
        /// again, and makes sure the element height still fits the last editor.
        /// </summary>
        protected virtual void editor_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.isIn)
            {
                return;
            }
            this.isIn = true;
            bool freeze = Freezed;
            Freezed = true;

            GraphicEditorBase editor = sender as GraphicEditorBase;

            int index = editor.Index;

            // Example: an editor grows from 40 to 60, so every editor after it moves down 20.
            int dif = e.NewSize.Height - e.PreviousSize.Height;
            for (int i = index + 1; i < this.oEditors.Count; i++)
            {
                this.oEditors[i].Y += dif;
            }

            Size prev = this.Size;

            if (e.NewSize.Height != e.PreviousSize.Height)
            {
                this.RecalcElement();
            }

            // If the recalculation left the size unchanged, the height is recomputed from the last
            // editor without grid snapping, and a size change is raised only if that alters it.
            if (this.Size.Equals(prev))
            {
                prev = this.Size;
                this.oSize.Height = this.oEditors.LastElement.Bottom + this.oEditorVDistance;
                if (this.oEditors.Count > 1)
                {
                    this.oSize.Height += this.oEditorVDistance;
                }

                if (!prev.Equals(this.Size))
                {
                    OnSizeChanged(new SizeChangedEventArgs(prev, this.Size));
                }
            }
            Freezed = freeze;
            this.isIn = false;
        }

        protected virtual void MouseDownOnEditor(object sender, MouseEventArgs e)
        {
            GraphicEditorBase editor = sender as GraphicEditorBase;
            // Pressing on an editor makes its parameter document the current context in the RDT.
            oEnv.RDT.GiveContext(editor.EID);
        }

        /// <summary>
        /// Subclass hooks. UpdateEditors refreshes editors after loading or a parameter change.
        /// PostLoadDocument runs after assigned values are applied and before UpdateEditors.
        /// </summary>
        internal abstract void UpdateEditors(IParameterizedDocument doc);
        protected abstract void PostLoadDocument(IParameterizedDocument doc);
        #endregion // Protected Methods


    }
}
