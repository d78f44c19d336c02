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

        // The welcome screen's two RSS feed addresses (quick start, online help) are in no
        // source; they come from the appSettings keys of the same names (empty when not set, so
        // the feeds stay empty).
        public static string resx_qstart
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["resx_qstart"] ?? string.Empty; }
        }

        public static string resx_online
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["resx_online"] ?? string.Empty; }
        }
    }
}
