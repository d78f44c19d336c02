/*
 * A WPF control for displaying a CompatibilityType value, with two static converters that map each
 * value to a localized caption or description from the DatasourceReplacement resources. Its
 * default style key is its own type, so its appearance comes from a style keyed to
 * CompatibilityView.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.ViewModels.DatasourceReplacement;
using Prism.Dravovex;
using Math = System.Math;

namespace LanveRel.InformationSharing.Views.DatasourceReplacement
{
    public class CompatibilityView : Control
    {
        /// <summary>
        /// Four values have their own caption, and any value matched by none of the cases falls
        /// through to the NoTarget caption.
        /// </summary>
        public static readonly GenericConverter<CompatibilityType, string> CaptionProvider = new GenericConverter<CompatibilityType, string>(args =>
        {
            switch (args.Value)
            {
                case CompatibilityType.AlmostMatch:
                    return LanveRel.InformationSharing.Resources.DatasourceReplacement.Compatibility_AlmostMatch_Caption;
                case CompatibilityType.Match:
                    return LanveRel.InformationSharing.Resources.DatasourceReplacement.Compatibility_Match_Caption;
                case CompatibilityType.NoMatch:
                    return LanveRel.InformationSharing.Resources.DatasourceReplacement.Compatibility_NoMatch_Caption;
                case CompatibilityType.SomeMatch:
                    return LanveRel.InformationSharing.Resources.DatasourceReplacement.Compatibility_SomeMatch_Caption;
                default:
                    return LanveRel.InformationSharing.Resources.DatasourceReplacement.Compatibility_NoTarget_Caption;
            }
        });

        /// <summary>
        /// Mirrors the caption switch for descriptions, so adding a CompatibilityType means
        /// extending both switches or the new value shows the NoTarget texts.
        /// </summary>
        public static readonly GenericConverter<CompatibilityType, string> DescriptionProvider = new GenericConverter<CompatibilityType, string>(args =>
        {
            switch (args.Value)
            {
                case CompatibilityType.AlmostMatch:
                    return LanveRel.InformationSharing.Resources.DatasourceReplacement.Compatibility_AlmostMatch_Desc;
                case CompatibilityType.Match:
                    return LanveRel.InformationSharing.Resources.DatasourceReplacement.Compatibility_Match_Desc;
                case CompatibilityType.NoMatch:
                    return LanveRel.InformationSharing.Resources.DatasourceReplacement.Compatibility_NoMatch_Desc;
                case CompatibilityType.SomeMatch:
                    return LanveRel.InformationSharing.Resources.DatasourceReplacement.Compatibility_SomeMatch_Desc;
                default:
                    return LanveRel.InformationSharing.Resources.DatasourceReplacement.Compatibility_NoTarget_Desc;
            }
        });

        /// <summary>
        /// Overriding DefaultStyleKey makes WPF look up the default style keyed by this type
        /// instead of the one for Control.
        /// </summary>
        static CompatibilityView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (CompatibilityView), new FrameworkPropertyMetadata(typeof(CompatibilityView)));
        }

        public CompatibilityView()
        {
        }

        /// <summary>
        /// Every property change is passed to the base handler, and nothing else here changes
        /// state.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            var property = e.Property;
            var property1 = FrameworkElement.DataContextProperty;
        }
    }
}
