/*
 * Lets the user edit the slicer of a filter set item in a floating modal dialog and applies the
 * result back to the item's host. The command can run only when the item is a filter. On execution
 * the dialog receives a deep clone of the item's slicer rather than the live one. Only when the
 * user confirms with OK does the returned set replace the host's set by dimensionality, followed
 * by a refresh of the host's own host.
 */
using System;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSharing.Views.SlicerView;
using System.Windows.Forms;
using LanveRel.InformationSharing.Resources;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.UICommands
{
    /// <summary>
    /// Class that describes edit filter command
    /// </summary>
    public class EditFilter : SetCommandBase
    {
        /// <summary>
        /// Creates instance of Edit filter command class
        /// </summary>
        /// <param name="env">Reference to open environment</param>
        /// <param name="setItem">Filter item to which this command belongs</param>
        /// <param name="host">Host object</param>
        public EditFilter(Environment env, SetItem setItem, ICommandHierarchyMember host)
            : base(env, setItem, host)
        {
            ExecuteHandler = ExecutionBodyCore;
            // Availability follows the item's IsFilter flag, re-evaluated on each CanExecute
            // query.
            CanExecuteHandler = CanExecuteCore;

            Caption = WpfTooltulItems.EditFilterCaption;
            Tooltip = string.Format(WpfTooltulItems.EditFilterTooltip, setItem.Caption);

            ImageUri = new Uri("/LanveRel.InformationSharing;component/Resources/images/filterEdit_16.png", UriKind.RelativeOrAbsolute);
        }

        private bool CanExecuteCore(object o)
        {
            return SetItem.IsFilter;
        }

        /// <summary>
        /// Handles Execute action(See <see cref="Command.Execute(object)"/>).
        /// </summary>
        /// <param name="o">Optional parameter</param>
        /// <returns>Command state ticket</returns>
        private object ExecutionBodyCore(object o)
        {
            var args = new SlicerViewArgs();

            // The dialog edits a clone, so the item's current slicer is changed only through the
            // replace step below.
            args.SlicerToEdit = SetItem.Set.Slicer.DeepClone(false);
            args.BeforeOkHandler = BeforeOk;
            args.Title = string.Format(WpfTooltulItems.FilterDialogEditFilterTitle, SetItem.Caption);

            // SlicerAESView is opened with the args object as its only argument, and the outcome
            // is read as PrismDialogResultArgs.
            var result = 
                Environment.FrameManager.ShowFloatingModal(typeof(SlicerAESView), 
                                                                      new []{args} ) as PrismDialogResultArgs;
            
            // Any result other than OK leaves the set item and its host unchanged.
            if (result.DialogResult == DialogResult.OK)
            {
                // The first element of ReturnValues is taken as the edited Set.
                SetItem.Host.ReplaceByDimensionality(                          
                    (Set)((object[])result.ReturnValues)[0]);
                
                SetItem.Host.Host.Refresh();
            }

            return null;
        }

        private void BeforeOk(Set s, CancelableEventArgs e)
        {
        }
    }
}
