/*
 * Collects the ResourceManager base names, written as namespace plus resource file name, that
 * callers hand to ResourceExtractor.GetString or GetImage so they do not repeat the literal
 * strings.
 */
namespace Prism.Runtime.Common.Resources
{
    #region using directives

    #endregion using directives

    public class ResourceNames
    {
        public const string CommonAppResources = "Prism.Runtime.Common.Resources.Common.Common";
        /// <summary>
        /// Base names must match the embedded resource names exactly, so the "RunTime" spelling
        /// here has to match how that resource is embedded.
        /// </summary>
        public const string PrismDoc = "Prism.RunTime.Common.Resources.UI.PrismDocument";
        public const string MessageBoxText = "Prism.RunTime.Common.Resources.Info.Common.MessageBoxText";
        public const string MessageBoxes = "Prism.Runtime.Common.Resources.UI.MessageBoxes";
        public const string DesktopEnvironment = "Prism.Runtime.Common.Resources.UI.DesktopEnvironmentDocument";
        public const string Grid = "Prism.Runtime.Common.Resources.UI.Widgets.Grid";
        public const string CommonResources = "Prism.Runtime.Common.Resources.UI.Common";
        public const string SetsResources = "Prism.Runtime.Common.Resources.UI.Sets";
        public const string MetadataViewResource = "Prism.Runtime.Common.Resources.UI.MetaDataView";
        public const string ViewsResources = "Prism.Runtime.Common.Resources.UI.Views";
        public const string QCMessages = "Prism.Runtime.Common.Resources.UI.QuestionComposition.Messages";
        public const string CommonQuestionResources = "Prism.Runtime.Common.Resources.UI.QuestionComposition.Common";
        public const string QuestionCompositionEditorsResourcePath = "Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors";
        public const string VariableResource = "Prism.Runtime.Common.Resources.UI.Variables";

        /// <summary>
        /// Base names for the menu caption, tooltip and image resource tables.
        /// </summary>
        public const string MenuItemCaptionsResource = "Prism.Runtime.Common.Resources.Menus.ItemCaptions";
        public const string MenuItemTooltipsResource = "Prism.Runtime.Common.Resources.Menus.ItemTooltips";
        public const string MenuItemImageResource = "Prism.Runtime.Common.Resources.Menus.ItemImages";

        /// <summary>
        /// A protected constructor blocks direct construction but still allows subclasses.
        /// </summary>
        protected ResourceNames()
        {
        }
    }
}
