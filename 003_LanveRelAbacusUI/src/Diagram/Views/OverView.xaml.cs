/*
 * Code-behind for the overview panel. It keeps Model and DataContext in step and passes filter box
 * text to the view model's SearchTerm. It also moves keyboard focus between the filter box and the
 * navigation list. A Ctrl+F or F3 gesture that focuses the filter box is registered on the hosting
 * window while the control is loaded, and removed when it unloads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using Prism.Runtime.Base;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using ListView=System.Windows.Controls.ListView;
using UserControl=System.Windows.Controls.UserControl;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.Abacus.UI.Diagram.Views
{
    /// <summary>
    /// Interaction logic for OverView.xaml
    /// </summary>
    public partial class OverView : UserControl
    {
        public static readonly DependencyProperty ModelProperty =
    DependencyProperty.Register("Model", typeof(OverViewModel), typeof(OverView),
    new PropertyMetadata(null, HandleModelChanged));

        private GenericCommand _focusFilterBoxCommand;
        public ICommand FocusFilterBoxCommand
        {
            get
            {
                // The command is created once and cached, so the instance registered on load is
                // the same one unregistered on unload. It has no can-execute condition.
                return _focusFilterBoxCommand ?? (_focusFilterBoxCommand =
                    new GenericCommand(o =>
                        {
                            filterBox.Focus();
                            return null;
                        }, null,
                        new InputGestureCollection(new List<InputGesture>
                            {
                                new KeyGesture(Key.F, ModifierKeys.Control),
                                new KeyGesture(Key.F3)
                            })));
            }
        }

        /// <summary>
        /// Setting Model sets DataContext, and OnPropertyChanged copies DataContext back into
        /// Model. The cycle stops because a dependency property callback fires only when the value
        /// actually changes.
        /// </summary>
        public static void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (OverView)d;
            view.DataContext = e.NewValue;
        }
        public OverViewModel Model
        {
            get { return (OverViewModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public OverView()
        {
            InitializeComponent();
            filterBox.Loaded += HandleFilterboxFirstLoad;
            Loaded += HandleLoaded;
            Unloaded += HandleUnloaded;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == DataContextProperty)
            {
                Model = e.NewValue as OverViewModel;
            }
        }

        /// <summary>
        /// Up or Down pressed inside the filter box hands focus to the list only if the selection
        /// could move that way. Example: with three items and SelectedIndex 2, Down keeps focus in
        /// the box; with SelectedIndex 0, Up keeps it there and Down moves it to the list. The key
        /// is marked handled only when focus moves.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if(e.Key == Key.Up || e.Key == Key.Down)
            {
                var osrce =(DependencyObject) e.OriginalSource;
                if(osrce.FindAncestor<TextBoxExt>(tbox=>tbox == filterBox)!=null)
                {
                    var res = 0;
                    if(e.Key == Key.Up && navigationList.SelectedIndex > 0)
                    {
                        res = -1;
                    }else if(e.Key == Key.Down && navigationList.SelectedIndex < navigationList.Items.Count -1)
                    {
                        res = +1;
                    }
                    if(res != 0)
                    {
                        navigationList.Focus();
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// A single letter, digit, punctuation mark or space typed inside the list goes to the
        /// filter box instead. The character is appended, the caret is put at the end, and the
        /// event is handled so the list does not act on it.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            if(e.Text != null && e.Text.Length == 1)
            {
                if(char.IsLetterOrDigit(e.Text[0]) || char.IsPunctuation(e.Text[0]) || char.IsWhiteSpace(e.Text[0]))
                {
                    var osrce = (DependencyObject)e.OriginalSource;
                    if (osrce.FindAncestor<ListView>(lview => lview == navigationList) != null)
                    {
                        filterBox.Focus();
                        filterBox.Text += e.Text;
                        filterBox.Select(filterBox.Text.Length, 0);
                        e.Handled = true;
                    }
                }
            }
        }

        void HandleLoaded(object sender, RoutedEventArgs e)
        {
            ((GenericCommand)FocusFilterBoxCommand).RegisterGestures(System.Windows.Window.GetWindow(this));
        }
        void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            ((GenericCommand)FocusFilterBoxCommand).UnRegisterGestures(System.Windows.Window.GetWindow(this));
        }
        /// <summary>
        /// Typed text flows into SearchTerm, which rebuilds the list; nothing happens until a model
        /// is set.
        /// </summary>
        void HandleFilterboxTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (Model == null) return;
            Model.SearchTerm = filterBox.Text;
        }

        /// <summary>
        /// Unsubscribes first so focus is taken only on the first load, then focuses the box after
        /// a 50 millisecond delay through TimerService.
        /// </summary>
        private void HandleFilterboxFirstLoad(object sender, RoutedEventArgs e)
        {
            filterBox.Loaded -= HandleFilterboxFirstLoad;
            TimerService.Run(TimeSpan.FromMilliseconds(50), o => { filterBox.Focus(); return false; });
        }
    }
}
