/*
 * Abstract base for the editor panels stacked in a SlicerView. The constructor sets pens and
 * parent and creates the caption label when a parameter is given. It then calls the subclass's
 * InitEditorElement, computes the height and registers the editor with the view. Subclasses supply
 * the component height, Assign/UnAssign and type information, and the layout helpers place
 * caption, component and widget selector from shared 4-pixel margins. Drawing paints only the
 * children inside the clip, and the outline is a rectangle with 2-pixel corner arcs.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.InformationSharing.Views.SlicerView;
using System.Windows.Forms;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.Host;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.Visualization.Canvas;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using LanveRel.InformationSharing.Documents.Slicers;

namespace LanveRel.InformationSharing.Views.SlicerView.Editors
{
    public abstract class SlicerEditorBase : GraphicElementContainer, IContextMenuOwner
    {

        /// <summary>
        /// Loaded once from resources by the static constructor.
        /// </summary>
        internal static String cResetEntryCaption;

        internal const int cCaptionHDistance = 4;

        internal const int cCaptionVDistance = 4;

        /// <summary>
        /// Left indent of the editor component, as used by EditorComponenetLocation.
        /// </summary>
        internal const int cCaptionElementMinDistance = 16;

        internal static System.Drawing.Color cElementBackColor = System.Drawing.Color.White;
        internal static System.Drawing.Color cElementHoverColor = Prism.Runtime.Common.Drawing.CColors.HoverColor;
        internal static System.Drawing.Font cCaptionFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);

        protected abstract int EditorComponentHeight
        {
            get;
        }

        protected ParameterDocument oParameterDocument;

        protected object oDefaultValue;

        static SlicerEditorBase()
        {
            cResetEntryCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "RESET");
        }

        public SlicerEditorBase(LanveRel.Visualization.Canvas.Canvas canvas, SlicerView s, Parameter param, String id, String caption, object defaultValue, LanveRel.InformationSharing.Documents.Slicers.ParameterDocument pDoc)
            : base(canvas, id)
        {
            oMouseOverPen = oBorderPen = CPens.XPPanelBorder;

            oParameterDocument = pDoc;

            Parent = s;

            // Without a parameter no caption label is created, and CalculateHeight then skips the
            // caption part.
            if (param != null)
            {
                oCaption = new SITextElement(canvas);
                oCaption.ForeColor = ThemedColors.GroupLabelText;
                oCaption.Location = CaptionLocation;
                oCaption.AutoScale = false;
                // Starts at the editor's width and is anchored left and right, so it stretches as
                // the editor resizes.
                oCaption.Width = this.Width;
                oCaption.Anchor = AnchorType.Top | AnchorType.Left | AnchorType.Right;
                oCaption.Text = caption;
                Add(oCaption);
            }

            oDefaultValue = defaultValue;

            // InitEditorElement must run before CalculateHeight, because subclass
            // EditorComponentHeight reads state it creates. Both run inside this base constructor,
            // before the derived constructor body.
            InitEditorElement();
            Height = CalculateHeight();

            s.AddEditor(this);
        }

        public virtual int MinWidth
        {
            get
            {
                return 0;
            }
        }

        public Parameter Parameter
        {
            get
            {
                // Looked up from the parent view by EID on every access rather than cached.
                return ParentView.GetParameter(EID);
            }
        }

        public ParameterDocument ParameterDocument
        {
            get
            {
                return oParameterDocument;
            }
        }

        protected virtual bool ShowWidgetSelector
        {
            get
            {
                return true;
            }
        }

        public Prism.Runtime.AES.Host.Environment Env
        {
            get
            {
                return ParentView.Environment;
            }
        }

        internal SlicerView ParentView
        {
            get
            {
                return oParent as SlicerView;
            }
        }

        protected abstract void InitEditorElement();

        protected int oCaptionWidth;

        protected SITextElement oCaption;

        protected SIComboContainer oWidgetSelector;

        protected int oIndex;

        public int Index
        {
            get
            {
                return oIndex;
            }
        }

        public abstract IntelliValueType SelectorWidgetType
        {
            get;
        }

        internal void SetIndex(int index)
        {
            oIndex = index;
        }

        public abstract EditorTypes EditorType
        {
            get;
        }

        protected virtual void ResetEditor()
        {
            Parameter param = Parameter;

            // The previous state is captured so slicer validity is updated only when an assigned
            // value was actually cleared.
            bool wasAssigned = param.IsAssigned;

            param.Unassign();

            if (wasAssigned)
                ParentView.ParentAESView.UpdateSlicerValidity();

            UnAssign();
        }

        public abstract void UnAssign();

        public abstract void Assign();

        protected virtual int CalculateHeight()
        {
            int height = 0;

            // Caption, component and margins are summed: caption at Y 4 and 13 high gives 4 + 13 +
            // 4 = 21, a component of 68 gives 89, and the final 8 gives 97. A missing or empty
            // caption adds nothing.
            if (oCaption != null && oCaption.Text != string.Empty)
                height += CaptionLocation.Y + oCaption.Height + cCaptionVDistance;

            height += EditorComponentHeight;

            height += 2 * cCaptionVDistance;

            return height;
        }

        protected virtual int EditorComponentWidth
        {
            get
            {
                // Width left after the component's indent and an 8-pixel right margin: 300 - 16 -
                // 8 = 276.
                return (Width - EditorComponenetLocation().X - cCaptionHDistance * 2);
            }
        }

        protected virtual Point CaptionLocation
        {
            get
            {
                return new Point(cCaptionHDistance, cCaptionVDistance);
            }
        }

        protected virtual Point WidgetComboLocation
        {
            get
            {
                // Bottom-right corner, 8 pixels in from the right and 14 up from the bottom. It
                // reads oWidgetSelector, so it needs that to exist.
                return new Point(Width - oWidgetSelector.Width - cCaptionHDistance * 2,
                    Height - oWidgetSelector.Height - 2 * cCaptionVDistance - 6);
            }
        }

        protected virtual Point EditorComponenetLocation()
        {
            // Places the component 16 pixels in and 4 below the caption label, which it reads
            // directly.
            return new Point(cCaptionElementMinDistance, oCaption.Bottom + cCaptionVDistance);
        }

        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
        }

        protected override void DrawElements(ExtendedGraphics eg)
        {
            Rectangle vClipRectangle = eg.ClipRectangle;

            Matrix mtrx = eg.Graphics.Transform;

            for (int i = 0; i < oObjects.Count; i++)
            {
                Rectangle r = oObjects[i].GetInvalidationRectangle();

                // Children whose invalidation rectangle lies wholly outside the clip are skipped.
                if (r.Bottom < vClipRectangle.Top || r.Top > vClipRectangle.Bottom || r.Left > vClipRectangle.Right ||
                    r.Right < vClipRectangle.Left)
                {
                    continue;
                }

                // Each child draws in its own coordinates, and the saved transform is restored
                // afterwards so offsets do not add up across children.
                eg.Graphics.TranslateTransform(oObjects[i].X, oObjects[i].Y);

                oObjects[i].Draw(eg);
                eg.Graphics.Transform = mtrx;
            }
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            //Do nothing
        }

        protected override void RecalcGraphicsPath()
        {
            // A zero-size editor keeps whatever path it already had.
            if (Width == 0 || Height == 0)
                return;

            if (oGraphicsPath != null) oGraphicsPath.Dispose();
            oGraphicsPath = new GraphicsPath();
            int botRadius = 2;
            Rectangle r = new Rectangle(0, 0, botRadius, botRadius);
            // Traces corners clockwise from the top-left with 2x2 arcs. For Width 300 and Height
            // 97 the arcs sit at (0,0), (298,0), (298,95) and (0,95), and CloseFigure joins the
            // last back to the first.
            oGraphicsPath.AddArc(r, 180, 90);
            r.X = Width - botRadius;
            oGraphicsPath.AddArc(r, 270, 90);
            r.Y = Height - botRadius;
            oGraphicsPath.AddArc(r, 0, 90);
            r.X = 0;
            oGraphicsPath.AddArc(r, 90, 90);
            oGraphicsPath.CloseFigure();
            oPathBounds = oGraphicsPath.GetBounds();
        }

        public virtual bool OnMenuItemExecuted(object sender, EventArgs args)
        {
            // By default nothing is handled, so ByEditor's forwarding to the element under the
            // pointer can run.
            return false;
        }

        public virtual ItemsCollection ContextMenu
        {
            get
            {
                // No context menu by default.
                return null;
            }
        }

    }
}
