/*
 * A UI command that collapses a set item and then refreshes the item's host two levels up. Its
 * caption is the item caption, and its tooltip formats the collapse resource string with that
 * caption.
 */
using System;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Resources;

namespace LanveRel.InformationSharing.UICommands
{
    public class Collapse : SetCommandBase
    {
        public static readonly Uri ItemImageUri = new Uri("/LanveRel.InformationSharing;component/Resources/images/collapse_16.png", UriKind.RelativeOrAbsolute);
        
        public Collapse(Prism.Runtime.AES.Host.Environment env, SetItem setItem, ICommandHierarchyMember host)
            : base(env, setItem, host)
        {
            ExecuteHandler = ExecutionBodyCore;
            Caption = setItem.Caption;
            Tooltip = string.Format(WpfTooltulItems.CollapseToTooltip, setItem.Caption);
            ImageUri = ItemImageUri;
        }
        /// <summary>
        /// Collapses first and refreshes afterwards, so the refreshed view shows the collapsed
        /// state. Returns null as the command result.
        /// </summary>
        private object ExecutionBodyCore(object o)
        {
            SetItem.Collapse(false, true);
            SetItem.Host.Host.Refresh();

            return null;
        }
    }
}
