
/*
 * StyleProperty delegates: one reports a value change with its args, and one returns a coerced
 * value from a base value.
 */
namespace LanveRel.InformationSourceManager.DataFormatting
{
    public delegate void StylePropertyValueChangedHandler(StyleProperty property, StylePropertyValueChangedArgs e);
    public delegate object StylePropertyValueCoerceHandler(StyleProperty property, object baseValue);
}
