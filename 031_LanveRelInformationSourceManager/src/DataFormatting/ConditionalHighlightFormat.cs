/*
 * Makes a conditional format whose new conditions default to a background-colour attribute format,
 * under a fixed default name.
 */
using System.Windows.Media;
using LanveRel.InformationSourceManager.Documents;
namespace LanveRel.InformationSourceManager.DataFormatting
{
    /// <summary>
    /// Represents a format handling a background mode for a graph element 
    /// </summary>
    public class ConditionalHighlightFormat : ConditionalFormat
    {
        public ConditionalHighlightFormat() : base()
        {
            
        }
        public override string DefaultName
        {
            get
            {
                return "ConditionalHighlight";
            }
        }
        protected override VisualFormat GetDefaultConditionFormat(ConditionalFormatAddDefaultConditionArgs args)
        {
            // Uses a single-attribute format for the configured first-condition colour instead of
            // the base class's explicit format.
            return new GenericAttributeFormat<Color>(StyleProperties.BackgroundColorProperty, Settings__Data__DataFormatting.Instance.FirstConditionBackColor);
        }

    }
}
