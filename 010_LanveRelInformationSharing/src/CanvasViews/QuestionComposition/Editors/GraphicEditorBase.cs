using System;
using System.Drawing;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;

using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using Prism.Libraries.QuestionComposition.Data;

using LanveRel.InformationSharing.Documents.Slicers;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors
{
    /// <summary>
    /// Base of the editors stacked inside a question-composition element (by, from, count, levels,
    /// members, filter ...). An editor is a container with a caption on its left; subclasses add
    /// their input elements in InitEditorElement, report the width they need through
    /// UpdateMinWidth, and take or drop a parameter value through Assign / UnAssign. The parent
    /// element keeps the editors ordered by Index and lays them out.
    /// </summary>
    public abstract class GraphicEditorBase : GraphicElementContainer, IMinimizableElement
    {
        /// <summary>Back colour of the editors' input elements.</summary>
        public static readonly Color cElementsBackColor = Color.White;
        /// <summary>Back colour of an input element under the mouse.</summary>
        public static readonly Color cElementHoverColor = Color.FromArgb(255, 244, 204);
        /// <summary>Brush of the editors' input elements.</summary>
        public static readonly Brush cElementsBackBrush = new SolidBrush(cElementsBackColor);
        /// <summary>Suffix shown after a variable caption when a parameter is bound to an editor.</summary>
        public static readonly string cParameterCaption = "(" + ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "PARAMETER") + ")";

        protected const int cDefaultHeight = 24;

        protected Caption oCaption;
        protected int oCaptionWidth;
        protected int oMinWidth;
        protected bool oFreezed;
        protected bool oSingleLine;
        protected Prism.Runtime.AES.Host.Environment oEnv;

        private readonly string _paramName;
        private int _index = -1;
        private bool _enabled = true;
        private bool _active = true;

        protected GraphicEditorBase(Canvas canvas, ParameterizedElementBase parent, string EID, Prism.Runtime.AES.Host.Environment env, string paramName)
            : this(canvas, parent, EID, env, paramName, 0)
        {
        }

        /// <param name="captionLines">0 keeps the caption on one line beside the inputs, any other value lets it wrap.</param>
        protected GraphicEditorBase(Canvas canvas, ParameterizedElementBase parent, string EID, Prism.Runtime.AES.Host.Environment env, string paramName, int captionLines)
            : base(canvas, EID)
        {
            oEnv = env;
            _paramName = paramName;
            oParent = parent;
            oSingleLine = captionLines == 0;
            oBorderPen = oMouseOverPen = null;
            oBackColor = oMouseOverBackColor = oFocusedBackColor = Color.Transparent;

            oFreezed = true;
            oSize = new Size(parent != null ? parent.Width : 100, cDefaultHeight);
            oCaption = new Caption(canvas);
            oCaption.TextChanged += new EventHandler(Caption_TextChanged);
            this.Add(oCaption);
            InitEditorElement(parent);
            oFreezed = false;
        }

        /// <summary>Creates and adds the editor's own input elements.</summary>
        protected abstract void InitEditorElement(ParameterizedElementBase parent);

        /// <summary>Recomputes oMinWidth and reports it to the parent element.</summary>
        public abstract void UpdateMinWidth();

        /// <summary>
        /// X of an input element of the given width: 4 pixels from the editor's right edge, or 2
        /// from the left edge in right-to-left mode.
        /// </summary>
        protected int EdgeAlignedX(int childWidth)
        {
            return IsRightToLeft() ? 2 : Width - childWidth - 4;
        }

        /// <summary>Takes the values of the parameter this editor edits.</summary>
        public virtual void Assign(object[] values, ICommand cmd)
        {
        }

        /// <summary>Drops the parameter value this editor shows.</summary>
        public virtual void UnAssign()
        {
        }

        public virtual bool IsAssigned { get { return false; } }

        public abstract EditorTypes EditorType { get; }

        public virtual ItemsCollection ContextMenu { get { return null; } }

        public virtual bool OnMenuItemExecuted(object sender, EventArgs args)
        {
            return false;
        }

        /// <summary>Called when the slicer gets a dimensionality, for editors that depend on it.</summary>
        internal virtual void InvokeDimensionalityAssigned(IDimension dimension)
        {
        }

        public virtual int MinHeight { get { return this.Height; } }
        public virtual int MaxHeight { get { return this.Height; } }

        public int MinWidth { get { return oMinWidth; } }

        public string ParameterName { get { return _paramName; } }

        /// <summary>Position of the editor in its parent's editor list.</summary>
        public int Index { get { return _index; } }

        internal void SetIndex(int index)
        {
            _index = index;
        }

        /// <summary>False while the slicer box is not the active one; inactive editors ignore the mouse.</summary>
        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public virtual bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                OnEnableChanged(EventArgs.Empty);
                Invalidate();
            }
        }

        protected virtual void OnEnableChanged(EventArgs e)
        {
            if (oCaption != null) oCaption.Enabled = _enabled;
        }

        public ParameterizedElementBase ParentElement
        {
            get { return oParent as ParameterizedElementBase; }
        }

        /// <summary>The parameter document this editor edits (the editor's EID is its DID).</summary>
        public ParameterDocument ParentDocument
        {
            get { return oEnv.RDT.GetDocument(EID) as ParameterDocument; }
        }

        private void Caption_TextChanged(object sender, EventArgs e)
        {
            oCaptionWidth = oCaption.Width;
            if (!oFreezed)
                UpdateMinWidth();
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
        }

        protected override void RecalcGraphicsPath()
        {
            oGraphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            oGraphicsPath.AddRectangle(new Rectangle(Point.Empty, oSize));
            oPathBounds = oGraphicsPath.GetBounds();
        }
    }
}
