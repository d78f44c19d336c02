/*
 * A templated control that hosts popup content whose kind comes from an assigned
 * FlyingContentBehavior. Assigning FlyingContent runs a change callback that copies the behavior's
 * ContentType into a read-only ContentType property, so styles and triggers can react to it;
 * clearing FlyingContent sets it to ContentType.None. Applying the template finds the host panel,
 * exposes it as Root, and adds that panel's parent to this control's logical tree. IsSwitching is
 * a plain flag with no logic behind it here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Prism.Dravovex;
using Prism.Runtime.Common;
using System.Windows.Controls.Primitives;

namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// The template must supply a Panel under this name: OnApplyTemplate casts the part and reads
    /// its Parent right away.
    /// </summary>
    [TemplatePart(Name = "PART_ContentHost", Type = typeof(Panel))]
    public class FlyingPopupContent : Control
    {
        private const string PART_CONTENTHOST = "PART_ContentHost";

        static FlyingPopupContent()
        {
            // Points the default style key at this type, so the theme style keyed by
            // FlyingPopupContent supplies the template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlyingPopupContent),
                new FrameworkPropertyMetadata(typeof(FlyingPopupContent)));
        }
        #region Internal Nuts & Bolts

        //--------------------------------------------------------------------
        // TEMPLATE PARTS
        //--------------------------------------------------------------------

        //--------------------------------------------------------------------
        // Root:        The root element. 
        //--------------------------------------------------------------------

        internal Panel Root { get; private set; }

        //--------------------------------------------------------------------
        // Supporting 
        //--------------------------------------------------------------------

        private static readonly DependencyPropertyKey ContentTypePropertyKey =
            DependencyProperty.RegisterReadOnly(
                "ContentType",
                typeof(ContentType),
                typeof(FlyingPopupContent),
                new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Only HandleFlyingContentChanged writes this value, through the private setter and the
        /// property key; outside code can only read it.
        /// </summary>
        public static readonly DependencyProperty ContentTypeProperty = ContentTypePropertyKey.DependencyProperty;

        public ContentType ContentType
        {
            get { return (ContentType)GetValue(ContentTypeProperty); }
            private set { SetValue(ContentTypePropertyKey, value); }
        }

        /// <summary>
        /// Runs on every change of FlyingContent. The behavior's ContentType is copied once, at
        /// assignment; a later change of that value on the same behavior is not picked up here.
        /// </summary>
        private static void HandleFlyingContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlyingPopupContent c = (FlyingPopupContent)d;

            if (e.NewValue == null)
            {
                c.ContentType = ContentType.None;
            }
            else
            {
                FlyingContentBehavior b = (FlyingContentBehavior)e.NewValue;

                c.ContentType = b.ContentType;
            }
        }

        //--------------------------------------------------------------------
        // Bindings 
        //--------------------------------------------------------------------

        public static readonly DependencyProperty FlyingContentProperty = DependencyProperty.Register(
            "FlyingContent", 
            typeof(FlyingContentBehavior),
            typeof(FlyingPopupContent),
            new FrameworkPropertyMetadata((PropertyChangedCallback)HandleFlyingContentChanged));

        public FlyingContentBehavior FlyingContent
        {
            get { return (FlyingContentBehavior)GetValue(FlyingContentProperty); }
            set { SetValue(FlyingContentProperty, value); }
        }

        public static readonly DependencyProperty IsSwitchingProperty = DependencyProperty.Register(
            "IsSwitching", 
            typeof(bool), 
            typeof(FlyingPopupContent));

        /// <summary>
        /// Registered without metadata or a callback, so it defaults to false and setting it
        /// triggers nothing in this class.
        /// </summary>
        public bool IsSwitching
        {
            get { return (bool)GetValue(IsSwitchingProperty); }
            set { SetValue(IsSwitchingProperty, value); }
        }

        #endregion

        #region Overrides

        #region OnApplyTemplate

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // GetTemplateChild returns the element of that name from the applied template; the
            // explicit cast requires it to be a Panel.
            Root = (Panel)GetTemplateChild(PART_CONTENTHOST);

            // Adds the host panel's parent, not the panel itself, to this control's logical
            // children, so that element is reached through this control in logical-tree lookups.
            AddLogicalChild(Root.Parent);


        }

        #endregion // OnApplyTemplate

        #endregion // Overrides
    }

}
