/*
 * Templated colour-selection control in which SelectedColor drives everything. Each change raises
 * the bubbling SelectedColorChanged event and rebuilds the read-only SelectedBrush, and it sets
 * IsOpen to false when IsClosingOnColorChange is true. OnApplyTemplate finds an optional popup and
 * an eyedropper button by part name. Pressing the eyedropper closes the popup, raises
 * EyeDropperStart and starts an EyeDropper. When that dropper reports Selected, the handler raises
 * EyeDropperEnd, disposes it and writes the picked GDI colour into SelectedColor, which follows
 * the same change path. SelectEmptyColorCommand resets the colour to transparent through that path
 * too.
 */
#region using

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

#endregion

namespace Prism.Dravovex.Controls
{
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    [TemplatePart(Name = "PART_EyeDropper", Type = typeof(Button))]
    public class ColorPicker : Control
    {
        /// <summary>
        /// Defaults to Colors.Transparent, the same value SelectEmptyColorCommand assigns. A
        /// dependency property callback runs only when the effective value changes, so assigning
        /// the current colour again raises no event and leaves the brush as it is.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor",
                                                                                                      typeof (Color),
                                                                                                      typeof (ColorPicker),
                                                                                                      new PropertyMetadata(Colors.Transparent,
                                                                                                                           HandleSelectedColorChanged));

        /// <summary>
        /// Registered read-only, so only code holding this key can set it; others read it through
        /// SelectedBrushProperty. It starts as null and is first filled on a SelectedColor change,
        /// so a picker that keeps the default transparent colour has no brush.
        /// </summary>
        public static readonly DependencyPropertyKey SelectedBrushPropertyKey = DependencyProperty.RegisterReadOnly("SelectedBrush",
                                                                                                            typeof (Brush),
                                                                                                            typeof (ColorPicker),
                                                                                                            new PropertyMetadata(
                                                                                                                null));

        public static readonly DependencyProperty SelectedBrushProperty = SelectedBrushPropertyKey.DependencyProperty;

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen",
                                                                                               typeof (bool),
                                                                                               typeof (ColorPicker),
                                                                                               new PropertyMetadata(false,
                                                                                                                    HandleIsOpenChanged));

        /// <summary>
        /// When true, every SelectedColor change also sets IsOpen to false. It defaults to false,
        /// which keeps the picker open across colour changes.
        /// </summary>
        public static readonly DependencyProperty IsClosingOnColorChangeProperty = DependencyProperty.Register("IsClosingOnColorChange",
                                                                                                        typeof (bool),
                                                                                                        typeof (ColorPicker),
                                                                                                        new PropertyMetadata(false,
                                                                                                                             HandleIsClosingOnColorChangeChanged));

        /// <summary>
        /// Bubbling event carrying the old and new colours, raised from OnSelectedColorChanged for
        /// each SelectedColor change.
        /// </summary>
        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent("SelectedColorChanged",
                                                                                                        RoutingStrategy.Bubble,
                                                                                                        typeof (
                                                                                                            RoutedPropertyChangedEventHandler
                                                                                                            <Color>),
                                                                                                        typeof (
                                                                                                            ColorPicker));

        /// <summary>
        /// EyeDropperStart and EyeDropperEnd bracket an eyedropper session: Start is raised when
        /// the eyedropper part is pressed, and End when the EyeDropper reports a picked colour.
        /// </summary>
        public static readonly RoutedEvent EyeDropperStartEvent = EventManager.RegisterRoutedEvent("EyeDropperStart",
                                                                                                    RoutingStrategy.Bubble,
                                                                                                    typeof (
                                                                                                        RoutedEventHandler),
                                                                                                    typeof (
                                                                                                        ColorPicker));

        /// <summary>
        /// EyeDropperEnd is raised before SelectedColor is assigned the picked colour, so its
        /// handlers still see the previous colour.
        /// </summary>
        public static readonly RoutedEvent EyeDropperEndEvent = EventManager.RegisterRoutedEvent("EyeDropperEnd",
                                                                                                RoutingStrategy.Bubble,
                                                                                                typeof (
                                                                                                    RoutedEventHandler),
                                                                                                typeof (
                                                                                                    ColorPicker));

        /// <summary>
        /// Created on first access to SelectEmptyColorCommand and reused after that.
        /// </summary>
        private GenericCommand _selectEmptyColorCommand;

        /// <summary>
        /// Template parts found in OnApplyTemplate. Either stays null when the template lacks a
        /// part with that name and type, and every use of them checks for null first.
        /// </summary>
        private Popup _popup;
        private Button _eyedropper;

        public Color SelectedColor
        {
            get { return (Color) GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// The order matters to handlers. IsOpen is cleared first, then SelectedColorChanged is
        /// raised, and SelectedBrush is replaced last, so a SelectedColorChanged handler that reads
        /// SelectedBrush still gets the brush for the old colour.
        /// </summary>
        private static void HandleSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var colorPicker = (ColorPicker) d;

            if (colorPicker.IsClosingOnColorChange)
            {
                colorPicker.IsOpen = false;       
            }
            
            var newColor = (Color) e.NewValue;
            colorPicker.OnSelectedColorChanged(newColor, (Color) e.OldValue);
            // A new brush is built for each change rather than the old one being altered, so
            // anything still holding the previous brush keeps the previous colour.
            colorPicker.SelectedBrush = new SolidColorBrush(newColor);
        }

        public Brush SelectedBrush
        {
            get { return (Brush) GetValue(SelectedBrushProperty); }
            private set { SetValue(SelectedBrushPropertyKey, value); }
        }

        public bool IsOpen
        {
            get { return (bool) GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        private static void HandleIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var colorPicker = (ColorPicker) d;

            
        }

        public bool IsClosingOnColorChange
        {
            get { return (bool)GetValue(IsClosingOnColorChangeProperty); }
            set { SetValue(IsClosingOnColorChangeProperty, value); }
        }

        private static void HandleIsClosingOnColorChangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
        }

        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        /// <summary>
        /// An override that skips the base call suppresses the routed event. The args take oldColor
        /// before newColor, matching the (old, new) order of the RoutedPropertyChangedEventArgs
        /// constructor.
        /// </summary>
        protected virtual void OnSelectedColorChanged(Color newColor, Color oldColor)
        {
            var eventArgs = new RoutedPropertyChangedEventArgs<Color>(oldColor, newColor);
            eventArgs.RoutedEvent = SelectedColorChangedEvent;
            eventArgs.Source = this;
            RaiseEvent(eventArgs);
        }

        public event RoutedEventHandler EyeDropperStart
        {
            add { AddHandler(EyeDropperStartEvent, value); }
            remove { RemoveHandler(EyeDropperStartEvent, value); }
        }

        protected virtual void OnEyeDropperStart()
        {
            RaiseEvent(new RoutedEventArgs(EyeDropperStartEvent, this));
        }

        public event RoutedEventHandler EyeDropperEnd
        {
            add { AddHandler(EyeDropperEndEvent, value); }
            remove { RemoveHandler(EyeDropperEndEvent, value); }
        }

        protected virtual void OnEyeDropperEnd()
        {
            RaiseEvent( new RoutedEventArgs(EyeDropperEndEvent, this));
        }

        /// <summary>
        /// Executing the command sets SelectedColor to Transparent, so it goes through the normal
        /// change path of event, new brush and optional close. Nothing happens if the colour is
        /// already transparent, because the value does not change.
        /// </summary>
        public GenericCommand SelectEmptyColorCommand
        {
            get
            {
                return _selectEmptyColorCommand ??
                       (_selectEmptyColorCommand =
                        new GenericCommand(o => { SelectedColor = Colors.Transparent; return null; }));
            }
        }

        /// <summary>
        /// Points the default style key at ColorPicker so the control takes its theme style and
        /// template; PART_Popup and PART_EyeDropper are expected to come from that template.
        /// </summary>
        static ColorPicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (ColorPicker),
                                                     new FrameworkPropertyMetadata(typeof (ColorPicker)));
        }

        public ColorPicker()
        {
        }

        /// <summary>
        /// Runs each time a template is applied. The parts are fetched with as-casts, so a missing
        /// or wrongly typed part leaves its field null and disables that feature without an error.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _popup = GetTemplateChild("PART_Popup") as Popup;
            if (_popup != null)
            {
                // Makes the popup itself non-focusable, so opening it does not move keyboard focus
                // into it.
                _popup.Focusable = false;
            }

            _eyedropper = GetTemplateChild("PART_EyeDropper") as Button;
            if (_eyedropper != null)
            {
                // Uses PreviewMouseDown rather than Click, so the session starts when any mouse
                // button is pressed, before the button's own click handling.
                _eyedropper.PreviewMouseDown += HandleEyeDropperButtonClick;
            }
        }

        protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
        {
            base.OnTemplateChanged(oldTemplate, newTemplate);
        }        

        /// <summary>
        /// Closes the popup before the session begins, then raises EyeDropperStart and creates a
        /// new EyeDropper for each press.
        /// </summary>
        private void HandleEyeDropperButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (_popup != null)
            {
                _popup.IsOpen = false;
            }

            OnEyeDropperStart();

            EyeDropper eyeDropper = new EyeDropper();
            eyeDropper.Selected += EyeDropperSelectedColorChanged;
            eyeDropper.Start();
        }

        /// <summary>
        /// Raises EyeDropperEnd, disposes the dropper that fired, then converts the GDI colour with
        /// ColorTools.ConvertFromGdi. Assigning the result runs HandleSelectedColorChanged, which
        /// may also close the picker.
        /// </summary>
        private void EyeDropperSelectedColorChanged(object sender, GenericArgs<System.Drawing.Color> args)
        {
            OnEyeDropperEnd();
            ((EyeDropper)sender).Dispose();
            SelectedColor = ColorTools.ConvertFromGdi(args.Args);            
        }
    }
}
