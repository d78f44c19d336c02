/*
 * Chooses how each feature in the feature tree is shown. WPF calls SelectTemplate for each item,
 * and the template comes from one of the two properties, depending on the feature's Selector text.
 */
namespace Prism.Setup.UX.Selector
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Prism.Setup.UX.FeatureTree;
    /// <summary>
    /// A custom Selector for features
    /// </summary>
    public class FeatureDataTemplateSelector : DataTemplateSelector
    {
        private DataTemplate checkBoxTemplate;
        private DataTemplate radioButtonTemplate;
        /// <summary>
        /// Selects the DataTemplate based on the selector property of the feature
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            Feature feature = item as Feature;
            // Only an exact, case-sensitive match of "Radio" picks the radio button template. Any
            // other value, including "radio", falls through to the check box template.
            if (feature.Selector.CompareTo("Radio") == 0)
            {
                return this.radioButtonTemplate;
            }

            return CheckBoxTemplate;
        }

        public DataTemplate CheckBoxTemplate
        {
            get { return this.checkBoxTemplate; }
            set { this.checkBoxTemplate = value; }
        }

        public DataTemplate RadioButtonTemplate
        {
            get { return this.radioButtonTemplate; }
            set { this.radioButtonTemplate = value; }
        }
    }
}
