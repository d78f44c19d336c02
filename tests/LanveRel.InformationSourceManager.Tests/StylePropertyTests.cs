/*
 * Checks the style property registry. A property registered through a static field is found again
 * by name, value type name and owner, and it keeps its metadata default. A second registration
 * throws, and so does a lookup of an unknown name.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using Xunit;

namespace LanveRel.InformationSourceManager.Tests
{
    public class StylePropertyTests
    {
        class Owner
        {
            public static readonly StyleProperty WidthProperty =
                StyleProperty.Register("Width", typeof(double), typeof(Owner), new StylePropertyMetadata("Width", "Layout", "Width", 1.0));
        }

        // Job: style properties - registered once per owner, found by name and value type.
        [Fact]
        public void Register_GetAndDuplicate()
        {
            StyleProperty width = Owner.WidthProperty;
            // Get takes the value type as its ToString() text ("System.Double"), not as a Type.
            Assert.Same(width, StyleProperty.Get("Width", typeof(double).ToString(), typeof(Owner)));
            Assert.Equal(1.0, width.Metadata.DefaultValue);
            Assert.Throws<StylePropertyAlreadyRegisteredException>(() =>
                StyleProperty.Register("Width", typeof(double), typeof(Owner), null));
            Assert.Throws<StylePropertyNotFoundException>(() =>
                StyleProperty.Get("Height", typeof(double).ToString(), typeof(Owner)));
        }
    }
}
