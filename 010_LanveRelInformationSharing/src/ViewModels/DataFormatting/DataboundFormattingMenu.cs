/*
 * Builds a context menu of formatting actions for one data panel item. Setting Source rebuilds
 * every child item. With no source the menu is disabled and shows its empty caption. Otherwise it
 * lists one apply command for each visual format the widget's format provider supports, then a
 * style manager entry, then copy and paste entries for the item's formats.
 */
using System;
using System.Linq;
using LanveRel.InformationSharing.UICommands;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Menus;
using LanveRel.InformationSharing.Resources;
using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSourceManager.DataFormatting;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class DataboundFormattingMenu : PrismContextMenuItem
    {
        #region Constructors

        /// <summary>
        /// Environment is assigned before Source because assigning Source rebuilds the items, and
        /// that rebuild passes Environment to each EditFormatting command.
        /// </summary>
        public DataboundFormattingMenu(Environment env, DataPanelItem source)
            : base(DBF.MetadataMenu_RootEmpty)
        {
			PrismNullArgumentException.VerifyNotNull(env, "env");
            Environment = env;
            Source = source;
        }

        #endregion
        
        #region Properties

        DataPanelItem _source;
        public DataPanelItem Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
                Update();
            }
        }

        /// <summary>
        /// Read only while Update runs. Changing it afterwards does not rebuild the menu, so it
        /// must be set before Source to affect the items.
        /// </summary>
        public IWidget OverridenWidget { get; set; }

        public Environment Environment { get; private set; }
        #endregion

        #region Update

        /// <summary>
        /// Clears the items first, so each rebuild replaces the previous entries instead of adding
        /// to them.
        /// </summary>
        private void Update()
        {
            Items.Clear();
            if (_source == null)
            {
                Caption = DBF.MetadataMenu_RootEmpty;
                Enabled = false;
                return;
            }
            Enabled = true;
            Caption = String.Format(DBF.MetadataMenu_Root, _source.Caption);
            // The provider is chosen from the source's host and, if one is set, the overriding
            // widget.
            IVisualFormatProvider provider = WidgetFormatProvider<IWidgetV2>.CreateInstance(_source.Host.Host, OverridenWidget);
            // Asks for metadata with an empty list of existing formats, so the supported formats
            // are listed without reference to what the item already has.
            VisualFormatMetadata[] visMetadatas = provider.GetSupportedVisualFormatsMeadata(
                new WidgetMetadataFormat(_source, new VisualFormat[]{})).ToArray<VisualFormatMetadata>();
            // The apply label and its commands appear only when at least one format is supported;
            // the manage and copy/paste sections are always added.
            if (visMetadatas.Length > 0)
            {

                this.Items.Add(new PrismLabelItem(DBF.MetadataMenu_Apply));
                foreach (VisualFormatMetadata metadata in visMetadatas)
                {
                    EditFormatting edit = new EditFormatting(Environment, Source, Source.Host.Host.Host, OverridenWidget, metadata);
                    CommandMenuItem mi = new CommandMenuItem(edit.Caption, edit.Tooltip, edit);
                    Items.Add(mi);
                }
            }
            this.Items.Add(new PrismLabelItem(DBF.MetadataMenu_Manage));
            CommandMenuItem mgmt = new CommandMenuItem(DBF.MetadataMenu_StyleManager, DBF.MetadataMenu_StyleManagerTooltip,
                new EditFormatting(Environment, Source){OverridenWidget = OverridenWidget});
            Items.Add(mgmt);

            CopyFormatsCommand copyCommand = new CopyFormatsCommand();
            PasteFormatsCommand pasteCommand = new PasteFormatsCommand();
            // Enabled is evaluated once, when the menu is built, but the callback reads
            // _source.Formats at click time.
            this.Items.Add(new PrismContextMenuItem(DBF.MetadataMenu_CopyFormats, DBF.MetadataMenu_CopyFormatsTooltip,
                DBF.MetadataMenu_CopyFormats)
            {
                ExecutionCallback = (o, e) => copyCommand.Execute(_source.Formats),
                Enabled = copyCommand.CanExecute(_source.Formats),
                IsFirstInGroup=true
            });
            this.Items.Add(new PrismContextMenuItem(DBF.MetadataMenu_PasteFormats, DBF.MetadataMenu_PasteFormatsTooltip,
                DBF.MetadataMenu_PasteFormats)
            { 
                ExecutionCallback = (o, e) => pasteCommand.Execute(_source.Formats),
                Enabled = pasteCommand.CanExecute(_source.Formats)
            });
        }

        #endregion
    }
}
