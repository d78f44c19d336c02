/*
 * Handler signature for parameter events raised by an IIntelliParameterized sender.
 */
namespace LanveRel.IntelliAppServices.Parameters
{
    public delegate void IntelliParameterEventHandler(IIntelliParameterized sender, IntelliParameterEventArgs e);
}
