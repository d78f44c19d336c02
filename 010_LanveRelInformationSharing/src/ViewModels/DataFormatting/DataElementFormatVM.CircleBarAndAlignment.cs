/*
 * Provides view models for the circle and bar data-element formats, plus a vertical-alignment
 * selector. In AttachModel, the circle and bar view models copy the model's drawing style, and the
 * bar's orientation, into lazily created child view models. If the model is not the expected type,
 * they fall back to Regular and Horizontal. SaveCommand_Execute runs the base save and then writes
 * those values back onto the model. VerticalAlignmentVM exposes one VAlign value in three forms: a
 * string for list selection, the enum itself, and four booleans for radio-style bindings.
 */
using System;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class DataCircleFormatVM : DataElementFormatVM
    {
        #region Constructors

        public DataCircleFormatVM()
            : base()
        {
        }

        public DataCircleFormatVM(VisualFormatCollectionVM parentViewModel)
            : base(parentViewModel)
        {
        }

        public DataCircleFormatVM(DataCircleFormat model)
            : base(model)
        {
        }

        public DataCircleFormatVM(DataCircleFormat model, VisualFormatCollectionVM parentViewModel)
            : base(model, parentViewModel)
        {
        }

        public DataCircleFormatVM(DataCircleFormat model, Runtime.AES.Host.Environment env)
            : base(model, env)
        {
        }

        public DataCircleFormatVM(DataCircleFormat model, Runtime.AES.Host.Environment env,
            VisualFormatCollectionVM parentViewModel)
            : base(model, env, parentViewModel)
        {
        }

        #endregion

        /// <summary>
        /// Created on the first get, so AttachModel can set Style without a null check. Replacing
        /// the instance through the setter raises a change notification for bound views.
        /// </summary>
        DataCircleDrawingStyleVM _drawingStyleViewModel;
        public DataCircleDrawingStyleVM DrawingStyleViewModel
        {
            get
            {
                if (_drawingStyleViewModel == null)
                {
                    _drawingStyleViewModel = new DataCircleDrawingStyleVM();
                }

                return _drawingStyleViewModel;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _drawingStyleViewModel, value, "DrawingStyleViewModel");
            }
        }

        public override void AttachModel(VisualFormat model, bool attachOwningThread)
        {
            base.AttachModel(model, attachOwningThread);

            // Using `as` yields null when the attached format is a different VisualFormat type.
            // The next line then falls back to Regular instead of reading a style.
            DataCircleFormat dvr = model as DataCircleFormat;

            DrawingStyleViewModel.Style = dvr == null ? DataCircleDrawingStyle.Regular : dvr.DrawingStyle;
        }

        /// <summary>
        /// Expects Model to be a DataCircleFormat. The base save runs with a null parameter first,
        /// and then the edited style is copied onto the model.
        /// </summary>
        public override object SaveCommand_Execute(object parameter)
        {
            base.SaveCommand_Execute(null);

            (Model as DataCircleFormat).DrawingStyle = DrawingStyleViewModel.Style;

            return null;
        }

    }
    public class DataBarFormatVM : DataElementFormatVM
    {
        public DataBarFormatVM()
            : base()
        {
        }

        public DataBarFormatVM(VisualFormatCollectionVM parentViewModel)
            : base(parentViewModel)
        {
        }

        public DataBarFormatVM(DataBarFormat model)
            : base(model)
        {
        }

        public DataBarFormatVM(DataBarFormat model, VisualFormatCollectionVM parentViewModel)
            : base(model, parentViewModel)
        {
        }

        public DataBarFormatVM(DataBarFormat model, Runtime.AES.Host.Environment env)
            : base(model, env)
        {
        }

        public DataBarFormatVM(DataBarFormat model, Runtime.AES.Host.Environment env,
            VisualFormatCollectionVM parentViewModel)
            : base(model, env, parentViewModel)
        {
        }
        DataBarDrawingStyleVM _drawingStyleViewModel;
        public DataBarDrawingStyleVM DrawingStyleViewModel
        {
            get
            {
                if (_drawingStyleViewModel == null)
                {
                    _drawingStyleViewModel = new DataBarDrawingStyleVM();
                }

                return _drawingStyleViewModel;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _drawingStyleViewModel, value, "DrawingStyleViewModel");
            }
        }

        /// <summary>
        /// Created lazily, like the drawing-style view model, so AttachModel can assign Orientation
        /// directly.
        /// </summary>
        OrientationVM _orientationViewModel;
        public OrientationVM OrientationViewModel
        {
            get
            {
                if (_orientationViewModel == null)
                {
                    _orientationViewModel = new OrientationVM();
                }

                return _orientationViewModel;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _orientationViewModel, value, "OrientationViewModel");
            }
        }

        public override void AttachModel(VisualFormat model, bool attachOwningThread)
        {
            base.AttachModel(model, attachOwningThread);

            DataBarFormat dvr = model as DataBarFormat;

            // For example, attaching a format that is not a DataBarFormat leaves the editor
            // showing Horizontal orientation and Regular style.
            OrientationViewModel.Orientation = dvr == null ? Orientation.Horizontal : dvr.Orientation;
            DrawingStyleViewModel.Style = dvr == null ? DataBarDrawingStyle.Regular : dvr.DrawingStyle;
        }

        /// <summary>
        /// Runs the base save first, then copies orientation and drawing style onto the model,
        /// which must be a DataBarFormat.
        /// </summary>
        public override object SaveCommand_Execute(object parameter)
        {
            base.SaveCommand_Execute(null);

            (Model as DataBarFormat).Orientation = OrientationViewModel.Orientation;
            (Model as DataBarFormat).DrawingStyle = DrawingStyleViewModel.Style;

            return null;
        }
    }

    public class VerticalAlignmentVM : BindableObject
    {
        /// <summary>
        /// Uses the Dispatcher thread context, so property-change notifications are tied to the UI
        /// thread.
        /// </summary>
        public VerticalAlignmentVM() : base(ThreadContextType.Dispatcher)
        {
        }
        /// <summary>
        /// Chains to the parameterless constructor, so the dispatcher context exists before
        /// Alignment raises its notifications.
        /// </summary>
        public VerticalAlignmentVM(VAlign alignment)
            : this()
        {
            Alignment = alignment;
        }

        VAlign _alignment;
        BindableCollection<string> _items;

        public BindableCollection<string> Items
        {
            get
            {
                if (_items == null)
                {
                    // These strings must match the cases handled in Selected. Their order here is
                    // the order the options are offered in.
                    _items = new BindableCollection<string>() { "Top", "Bottom", "Center", "Stretch" };
                }

                return _items;
            }
        }

        public string Selected
        {
            get
            {
                // Any VAlign value other than the four handled ones is reported as "Top".
                switch (Alignment)
                {
                    case VAlign.Center:
                        return "Center";

                    case VAlign.Stretch:
                        return "Stretch";

                    case VAlign.Top:
                        return "Top";

                    case VAlign.Bottom:
                        return "Bottom";

                    default:
                        return "Top";
                }
            }
            set
            {
                // An unrecognized string such as "Left" leaves Alignment unchanged. The two
                // notifications below still fire, so a bound list re-reads and shows the current
                // value again.
                switch (value)
                {
                    case ("Center"):
                        Alignment = VAlign.Center;
                        break;

                    case ("Top"):
                        Alignment = VAlign.Top;
                        break;

                    case ("Bottom"):
                        Alignment = VAlign.Bottom;
                        break;

                    case ("Stretch"):
                        Alignment = VAlign.Stretch;
                        break;
                }

                RaisePropertyChanged("Selected");
                RaisePropertyChanged("Alignment");
            }
        }

        public VAlign Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                // Raising every Is* name keeps radio-style bindings consistent. For example, going
                // from Top to Center notifies both IsTop, which becomes false, and IsCenter, which
                // becomes true.
                UpdateOnChangeAndRaise(ref _alignment, value, new string[] { "Alignment", "IsTop", "IsBottom", "IsStretch", "IsCenter" });
            }
        }

        public bool IsTop
        {
            get
            {
                return _alignment == VAlign.Top;
            }
            // The assigned bool is ignored, so writing false also selects Top. The same applies to
            // the other three Is* setters.
            set
            {
                Alignment = VAlign.Top;
            }
        }


        public bool IsBottom
        {
            get
            {
                return _alignment == VAlign.Bottom;
            }
            set
            {
                Alignment = VAlign.Bottom;
            }
        }

        public bool IsStretch
        {
            get
            {
                return _alignment == VAlign.Stretch;
            }
            set
            {
                Alignment = VAlign.Stretch;
            }
        }

        public bool IsCenter
        {
            get
            {
                return _alignment == VAlign.Center;
            }
            set
            {
                Alignment = VAlign.Center;
            }
        }

    }
}
