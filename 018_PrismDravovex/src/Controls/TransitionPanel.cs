/*
 * Hosts named child elements and switches between them with animated transitions. ActiveChildName
 * and ActiveChild mirror each other, and changing ActiveChild on a loaded panel picks a
 * TransitionBase and sends it through RunTransitionCommand. BeingTransition shows the transition
 * part and collapses the children grid; EndTransition reverses that, records the target as
 * ActiveChild without starting another transition, and collapses the other children. NextChild and
 * PreviousChild walk the children grid as a ring, skipping children marked IsIgnored. Both
 * template parts must exist before a transition runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Linq;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex.Controls
{
    [TemplatePart(Name = "PART_TransitionContainer", Type = typeof(Grid))   ]
    [TemplatePart(Name = "PART_ChildrenContainer", Type = typeof(Grid))   ]
    public class TransitionPanel : ItemsControl
    {
        #region Static

        public static readonly DependencyProperty ActiveChildNameProperty =
            DependencyProperty.Register("ActiveChildName", typeof(string), typeof(TransitionPanel), new PropertyMetadata(null, ActiveChildNameChanged));
        /// <summary>
        /// Looks the name up among Items that are FrameworkElements and takes the first match. With
        /// no match ActiveChild becomes null, and if ActiveChild was previously set, that change in
        /// turn resets ActiveChildName to null.
        /// </summary>
        private static void ActiveChildNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TransitionPanel owner = (TransitionPanel)d;
            string newActiveChildName = (string)e.NewValue;
            owner.ActiveChild = owner.Items.OfType<FrameworkElement>().FirstOrDefault(lmnt => lmnt.Name == newActiveChildName);
        }
        public string ActiveChildName
        {
            get { return (string)GetValue(ActiveChildNameProperty); }
            set { SetValue(ActiveChildNameProperty, value); }
        }

        public static readonly DependencyProperty ActiveChildProperty =
            DependencyProperty.Register("ActiveChild", typeof(FrameworkElement), typeof(TransitionPanel), new PropertyMetadata(null,ActiveChildChanged));

        /// <summary>
        /// Attached to a child, Transition chooses the transition used when that child becomes
        /// active; attached to the panel itself, it is the fallback for all children.
        /// </summary>
        public static DependencyProperty TransitionProperty = DependencyProperty.RegisterAttached("Transition", typeof(TransitionBase), typeof(TransitionPanel), new PropertyMetadata(null));

        /// <summary>
        /// Children marked IsIgnored are skipped by next/previous navigation, and HideChildren
        /// collapses them even when they are the element to keep.
        /// </summary>
        public static DependencyProperty IsIgnoredProperty = DependencyProperty.RegisterAttached("IsIgnored", typeof(bool), typeof(TransitionPanel), new PropertyMetadata(false));

        /// <summary>
        /// Keeps ActiveChildName in step with ActiveChild. The inequality check, together with
        /// dependency properties raising no change for an equal value, stops the two callbacks from
        /// calling each other in a loop.
        /// </summary>
        private static void ActiveChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TransitionPanel owner = (TransitionPanel)d;
            FrameworkElement newValue = (FrameworkElement)e.NewValue;
            FrameworkElement oldValue = (FrameworkElement)e.OldValue;

            if (null != newValue)
            {
                if (owner.ActiveChildName != newValue.Name)
                {
                    owner.ActiveChildName = newValue.Name;
                }
            }
            else
            {
                owner.ActiveChildName = null;
            }
           

            // No transition runs before the panel is loaded, or while EndTransition is setting
            // ActiveChild itself. The transition used is the new child's attached Transition, then
            // the panel's, then a new SlideTransition with its default settings.
            if (!owner._disableRunTransitionCommandOnActiveChildChanged && owner.IsLoaded)
            {
                TransitionBase tb;
                tb = null != newValue ? GetTransition(newValue) : null;
                if (null == tb)
                {
                    tb = GetTransition(owner);
                }
                if (null == tb)
                {
                    tb = new SlideTransition();
                }
                // Each name is written only when its element is non-null. An attached transition
                // instance is reused, and its names are changed on every switch.
                if (null != oldValue)
                {
                    tb.SourceName = oldValue.Name;
                }
                if (null != newValue)
                {
                    tb.TargetName = newValue.Name;
                }
                owner.RunTransitionCommand.Execute(tb);
            }
        }


        public FrameworkElement ActiveChild
        {
            get { return (FrameworkElement)GetValue(ActiveChildProperty); }
            set { SetValue(ActiveChildProperty, value); }
        }

        public static TransitionBase GetTransition(DependencyObject d)
        {
            return (TransitionBase)d.GetValue(TransitionProperty);
        }
        public static void SetTransition(DependencyObject d, TransitionBase transition)
        {
            d.SetValue(TransitionProperty, transition);
        }

        public static bool GetIsIgnored(DependencyObject d)
        {
            return (bool)d.GetValue(IsIgnoredProperty);
        }
        public static void SetIsIgnored(DependencyObject d, bool ignore)
        {
            d.SetValue(IsIgnoredProperty, ignore);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Created on first use of RunTransitionCommand and bound to this panel.
        /// </summary>
        private RunTransitionCommand _runTransitionCommand;

        /// <summary>
        /// True only while EndTransition assigns ActiveChild, so that the assignment records the
        /// result instead of starting a new transition.
        /// </summary>
        private bool _disableRunTransitionCommandOnActiveChildChanged = false;

       

        /// <summary>
        /// Template parts. Both stay null until OnApplyTemplate runs, and the helpers below treat a
        /// null children grid as having no children.
        /// </summary>
        private Grid _childrenContainer;

        private Grid _transitionContainer;
        #endregion

        #region Ctor
        static TransitionPanel()
        {
           
            // Points the default style key at this type so the theme style for TransitionPanel,
            // which supplies the two template parts, is applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TransitionPanel), new FrameworkPropertyMetadata(typeof(TransitionPanel)));
        }
        public TransitionPanel()
        {
            // No focus rectangle is drawn around the panel.
            FocusVisualStyle = null;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets z-index 0 and collapses every FrameworkElement in the children grid except the one
        /// passed in. An ignored element is collapsed even when it is that one, and a null argument
        /// collapses them all.
        /// </summary>
        private void HideChildren(FrameworkElement except)
        {
            if (null == _childrenContainer)
            {
                return;
            }
            foreach (FrameworkElement child in _childrenContainer.Children.OfType<FrameworkElement>().Where(fe => fe != except || TransitionPanel.GetIsIgnored(fe)))
            {
                System.Windows.Controls.Panel.SetZIndex(child, 0);
                child.Visibility = Visibility.Collapsed;
            }
        }
        
        /// <summary>
        /// Returns the first non-ignored FrameworkElement after index, or null if there is none.
        /// GetNext(-1) scans from the start.
        /// </summary>
        private FrameworkElement GetNext(int index)
        {
            if (null == _childrenContainer)
            {
                return null;
            }
            FrameworkElement fe = null;
            for (int i = index + 1; i < _childrenContainer.Children.Count; i++)
            {
                if ( _childrenContainer.Children[i] is FrameworkElement && !TransitionPanel.GetIsIgnored(_childrenContainer.Children[i]))
                {
                    fe = ((FrameworkElement)_childrenContainer.Children[i]);
                    break;
                }
            }
            return fe;
        }
        /// <summary>
        /// Mirrors GetNext, scanning backwards. GetPrevious(Count) starts from the last child.
        /// </summary>
        private FrameworkElement GetPrevious(int index)
        {
            if (null == _childrenContainer)
            {
                return null;
            }

            FrameworkElement fe = null;
            for (int i = index - 1; i > -1; i--)
            {
                if (_childrenContainer.Children[i] is FrameworkElement && !TransitionPanel.GetIsIgnored(_childrenContainer.Children[i]))
                {
                    fe = ((FrameworkElement)_childrenContainer.Children[i]);
                    break;
                }
            }
            return fe;
        }

        #endregion

        #region Properties
        /// <summary>
        /// The active child is the first child whose IsVisible is true, or -1 when none is.
        /// IsVisible also requires every ancestor to be visible, so while BeingTransition has
        /// collapsed the children grid this returns -1.
        /// </summary>
        internal int ActiveChildIndex
        {
            get
            {
                if (null == _childrenContainer)
                {
                    return -1;
                }
                int index = -1;
                for (int i = 0; i < _childrenContainer.Children.Count; i++)
                {
                    if (_childrenContainer.Children[i].IsVisible)
                    {
                        index = i;
                        break;
                    }
                }
                return index;
            }
        }
        /// <summary>
        /// Wraps past the end. With three children and the last one active, GetNext(-1) returns the
        /// first non-ignored child, and when no child is visible the search also starts from the
        /// beginning. If the active child is not last but every child after it is ignored, the
        /// result is null.
        /// </summary>
        internal FrameworkElement NextChild
        {
            get
            {
                if (null == _childrenContainer || _childrenContainer.Children.Count == 0)
                {
                    return null;
                }
                int index = ActiveChildIndex;
                if (index == _childrenContainer.Children.Count - 1)
                {
                    return GetNext(-1);
                }
                else
                {
                    return GetNext(index);
                }
            }
        }
        /// <summary>
        /// Wraps past the start. An active index of 0 or -1 scans backward from the last child; any
        /// other index scans from just before the active one.
        /// </summary>
        internal FrameworkElement PreviousChild
        {
            get
            {
                if (null == _childrenContainer || _childrenContainer.Children.Count == 0)
                {
                    return null;
                }
                int index = ActiveChildIndex;

                if (index < 1)
                {
                    return GetPrevious(_childrenContainer.Children.Count);
                }
                else
                {
                    return GetPrevious(index);
                }
            }
        }
        #endregion

        #region Public

        /// <summary>
        /// Takes the container built for this transition and the two elements it moves between;
        /// source and target must both be non-null. The container goes into the transition part,
        /// which replaces the children grid on screen. Layout then runs synchronously so sizes are
        /// current before the animation starts.
        /// </summary>
        internal void BeingTransition(FrameworkElement transitionContainer, FrameworkElement source, FrameworkElement target)
        {
            PrismNullArgumentException.VerifyNotNull(source, "source");
            PrismNullArgumentException.VerifyNotNull(target, "target");

            _transitionContainer.Children.Add(transitionContainer);

            _transitionContainer.Visibility = Visibility.Visible;
            _childrenContainer.Visibility = Visibility.Collapsed;

            // Source and target are set Visible here while their grid is collapsed, so
            // EndTransition relies on HideChildren to collapse the source again.
            source.Visibility = Visibility.Visible;
            target.Visibility = Visibility.Visible;
            this.InvalidateMeasure();
            this.UpdateLayout();
        }

        /// <summary>
        /// Undoes BeingTransition: the animated container is removed and the children grid is shown
        /// again.
        /// </summary>
        internal void EndTransition(FrameworkElement source, FrameworkElement target)
        {
            _transitionContainer.Children.Clear();
            // The flag brackets the ActiveChild assignment so that ActiveChildChanged only syncs
            // the name. The target gets z-index 1 so it sits above its siblings, which
            // HideChildren resets to 0.
            _disableRunTransitionCommandOnActiveChildChanged = true;
            if (null != target)
            {
                System.Windows.Controls.Panel.SetZIndex(target,1);
                ActiveChild = target;
            }
            else
            {
                ActiveChild = null;
            }
            _disableRunTransitionCommandOnActiveChildChanged = false;

          

            // Collapses every other child, including the source. The target is then made visible
            // again because HideChildren also collapses it when it is marked IsIgnored.
            HideChildren(target);

            target.Visibility = Visibility.Visible;
            _transitionContainer.Visibility = Visibility.Collapsed;
            _childrenContainer.Visibility = Visibility.Visible;
            
        }

        /// <summary>
        /// Reads both template parts (each is null if the template lacks it) and leaves only one
        /// child showing. That child is ActiveChild if it is set; otherwise, if any item is
        /// visible, it is the first non-ignored child of the children grid. If no item is visible,
        /// nothing changes.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            _childrenContainer = (Grid) GetTemplateChild("PART_ChildrenContainer");
            _transitionContainer = (Grid)GetTemplateChild("PART_TransitionContainer");

            if (null != ActiveChild)
            {
                HideChildren(ActiveChild);
                return;
            }
            if (Items.OfType<FrameworkElement>().Any(e => e.Visibility == Visibility.Visible))
            {
                HideChildren(GetNext(-1));
            }
        }
        /// <summary>
        /// The command is built on first access, and the same instance is returned afterwards.
        /// </summary>
        public System.Windows.Input.ICommand RunTransitionCommand
        {
            get
            {
                if (null == _runTransitionCommand)
                {
                    _runTransitionCommand = new RunTransitionCommand(this);
                }
                return _runTransitionCommand;
            }
        }
        #endregion
    }
}
