using System;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSharing.Resources;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.UICommands
{
    /// <summary>
    /// Command that is used to execute DrillUp from the Set Item
    /// </summary>
    public class DrillUp : SetCommandBase
    {
        /// <summary>
        ///  Static readonly field that returns standard drill up image
        /// </summary>
        public static readonly Uri ItemImageUri = new Uri("/LanveRel.InformationSharing;component/Resources/images/drillUp_16.png", UriKind.RelativeOrAbsolute);

        /// <summary>
        /// Caption and tooltip show the set item's own caption, which names the level to drill up
        /// to.
        /// </summary>
        public DrillUp(Environment env, SetItem setItem, ICommandHierarchyMember host)
            : base(env, setItem, host)
        {
            ExecuteHandler = ExecutionBodyCore;

            Caption = setItem.Caption;
            Tooltip = string.Format(WpfTooltulItems.DrillUpToTooltip, setItem.Caption);
            ImageUri = ItemImageUri;
        }

        /// <summary>
        /// Execution body of the command. Drills up and refreshes the host items
        /// </summary>
        private object ExecutionBodyCore(object o)
        {
            // Drills the set item up, then refreshes the panels' host so the grid shows the
            // change.
            SetItem.DrillUp(false, true);
            SetItem.Host.Host.Refresh();

            return null;
        }
    }
}
