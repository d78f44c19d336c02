/*
 * Wraps a UICommand as a canvas Item, copying the command's caption, tooltip and image URI into
 * the item's own properties once, at construction. A null command throws before any property is
 * set.
 */
#region using

using LanveRel.InformationSharing.CanvasViews.Items;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

#endregion

namespace LanveRel.InformationSharing.CanvasViews.Items
{
   [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
   public class UICommandItem : Item
   {
      #region Ctor

      public UICommandItem(UICommand command)
      {
         PrismNullArgumentException.VerifyNotNull(command, "command");
         this.Command = command;
         this.Caption = command.Caption;
         this.Tooltip = command.Tooltip;
         this.ImageUri = command.ImageUri;
      }

      #endregion Ctor
   }
}
