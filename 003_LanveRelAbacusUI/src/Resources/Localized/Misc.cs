namespace LanveRel.Abacus.UI.Resources.Localized
{
    /// <summary>
    /// Names of resources the editors load from this assembly. resx_functions is the manifest name
    /// of the function catalogue (src/Resources/Functions.xml) that both AvailableFunctions classes
    /// read for IntelliPrompt.
    /// </summary>
    public class Misc
    {
        public static string resx_functions
        {
            get { return "LanveRel.Abacus.UI.Resources.Functions.xml"; }
        }
    }
}
