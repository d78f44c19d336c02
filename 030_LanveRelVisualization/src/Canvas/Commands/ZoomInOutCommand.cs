/*
 * Declares the zoom commands, none of which supports undo. ZoomIn and ZoomOut carry no data.
 * SetZoomCommand carries one factor, 1 until set, which Execute(double) stores before running the
 * inherited Execute. AutoFitWidth and AutoFitPage derive from StateCommand instead of DocCommand
 * and add nothing beyond their key.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.Visualization.Canvas.Commands
{
    [CommandSettings(Key, true, true)]
    public class ZoomInCommand : DocCommand
    {
        public const string Key = "ZoomIn";

        public ZoomInCommand(IContext document) : base(document)
        {
            // ZoomIn and ZoomOut explicitly enable SupportUI; SetZoomCommand and the auto-fit
            // commands set only SupportUndo.
            this.SupportUndo = false;
            this.SupportUI = true;
        }

        public ZoomInCommand(IContext document, object[] args): base(document,args)
        {
            this.SupportUndo = false;
            this.SupportUI = true;
        }
    }

    [CommandSettings(Key, true, true)]
    public class ZoomOutCommand : DocCommand
    {
        public const string Key = "ZoomOut";

        public ZoomOutCommand(IContext document) : base(document)
        {
            this.SupportUndo = false;
            this.SupportUI = true;
        }

        public ZoomOutCommand(IContext document, object[] args): base(document,args)
        {
            this.SupportUndo = false;
            this.SupportUI = true;
        }
    }

    [CommandSettings(Key, true, true)]
    public class SetZoomCommand : DocCommand
    {
        public const string Key = "Page_SetZoom";
        /// <summary>
        /// Zoom factor, 1 until changed; neither the property nor Execute checks its range.
        /// </summary>
        private double oNewZoom = 1;
        public SetZoomCommand(IContext document) : base(document)
        {
            SupportUndo = false;
        }

        public SetZoomCommand(IContext document, object[] args): base(document,args)
        {
            SupportUndo = false;
        }
        
        public double NewZoomFactor
        {
            get
            {
                return oNewZoom;
            }
            set
            {
                oNewZoom = value;
            }
        }

        /// <summary>
        /// Stores the factor before running Execute, so for example Execute(1.5) leaves
        /// NewZoomFactor at 1.5 during and after the run.
        /// </summary>
        public void Execute(double newZoom)
        {
            oNewZoom = newZoom;
            Execute();
        }
    }

    /// <summary>
    /// Unlike the other zoom commands this is a StateCommand; its constructors only turn off undo
    /// and leave SupportUI at its inherited value.
    /// </summary>
    [CommandSettings(Key, true, true)]
    public class AutoFitWidthCommand : Prism.Runtime.AES.Commands.StateCommand
    {
        public const string Key = "Page_AutoFitWidth";

        public AutoFitWidthCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
        }

        public AutoFitWidthCommand(IContext document, object[] args): base(document, args)
        {
            SupportUndo = false;
        }
    }

    [CommandSettings(Key, true, true)]
    public class AutoFitPageCommand : Prism.Runtime.AES.Commands.StateCommand
    {
        public const string Key = "Page_AutoFitPage";

        public AutoFitPageCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
        }

        public AutoFitPageCommand(IContext document, object[] args): base(document,args)
        {
            SupportUndo = false;
        }
    }
}
