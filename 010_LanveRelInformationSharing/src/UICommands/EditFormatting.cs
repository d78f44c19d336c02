/*
 * A UI command that edits the data-bound formatting of a widget, optionally focused on one data
 * panel item. Every constructor funnels into Init, which stores the widget, item and environment.
 * Init sets the caption and tooltip depending on whether an edit request is given and whether the
 * item already has a format of that type. On execution, a StyleManager is built over the widget's
 * metadata formats and the matching entry is preselected. Data bar, circle and square formats that
 * are new are added and applied at once; every other case is handed to the
 * Env.EditDataboundFormatting command. ApplyFormats writes the edited formats back onto the
 * matching panel items and refreshes.
 */
using System;
using System.Linq;
using LanveRel.InformationSharing.Commands;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Resources;
using LanveRel.InformationSharing.ViewModels.DataFormatting;

namespace LanveRel.InformationSharing.UICommands
{
    public class EditFormatting : UICommand
    {
        /// <summary>
        /// Null when the command is built from a widget alone; in that case nothing is preselected
        /// and edit requests are not resolved against an item.
        /// </summary>
        private DataPanelItem _item;
        private Prism.Runtime.AES.Host.Environment _env;
        public static readonly Uri ItemImageUri = new Uri("/LanveRel.InformationSharing;component/Resources/images/colored_cubes_16.png", UriKind.RelativeOrAbsolute);

        public EditFormatting(Prism.Runtime.AES.Host.Environment env, IWidgetV2 widget, IWidget overridenWidget) : base((Prism.Runtime.Base.GenericArgReturnCallback<object, object>)null)
        {
            Init(widget, null, env, overridenWidget, null);
        }

        public EditFormatting(Prism.Runtime.AES.Host.Environment env, IWidgetV2 widget) : base((Prism.Runtime.Base.GenericArgReturnCallback<object, object>)null)
        {
            Init(widget, null, env, null, null);
        }

        public EditFormatting(Prism.Runtime.AES.Host.Environment env, DataPanelItem item, IWidgetV2 widget) : base((Prism.Runtime.Base.GenericArgReturnCallback<object, object>)null)
        {
            Init(widget, item, env, null, null);
        }

        /// <summary>
        /// When only an item is given, the widget is taken from item.Host.Host.Host.
        /// </summary>
        public EditFormatting(Prism.Runtime.AES.Host.Environment env, DataPanelItem item) : this(env, item, item.Host.Host.Host)
        {
        }

        public EditFormatting(Prism.Runtime.AES.Host.Environment env, DataPanelItem item, VisualFormatMetadata editRequest): this(env, item, item.Host.Host.Host, null, editRequest)
        {}

        public EditFormatting(Prism.Runtime.AES.Host.Environment env, DataPanelItem item, IWidgetV2 widget, IWidget overridenWidget, VisualFormatMetadata editRequest) : base((Prism.Runtime.Base.GenericArgReturnCallback<object, object>)null)
        {
            Init(item.Host.Host.Host, item, env, overridenWidget, editRequest);
        }

        private void Init(IWidgetV2 widget, DataPanelItem item, Prism.Runtime.AES.Host.Environment env, IWidget overridenWidget, VisualFormatMetadata editRequest)
        {
            // Only env is checked for null here; widget and item are not.
            Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(env, "env");

            _env = env;
            _item = item;
            Widget = widget;
            OverridenWidget = overridenWidget;
            ExecuteHandler = ExecutionBodyCore;
            EditRequest = editRequest;
            // With an edit request, the "edit" wording is used if the item already holds a format
            // whose runtime type equals FormatType, and the "new" wording otherwise. No image is
            // set on this path.
            if (editRequest != null)
            {
                if (item != null && item.HasFormats && item.Formats.FirstOrDefault(f => f.GetType() == editRequest.FormatType) != null)
                {
                    Caption = string.Format(WpfTooltulItems.EditFormatting_EditRequest, editRequest.DefaultName);
                    Tooltip = string.Format(WpfTooltulItems.EditFormatting_EditRequestTooltip, editRequest.DefaultName);
                }
                else
                {
                    Caption = string.Format(WpfTooltulItems.EditFormatting_NewRequest, editRequest.DefaultName);
                    Tooltip = string.Format(WpfTooltulItems.EditFormatting_NewRequestTooltip, editRequest.DefaultName);
                }
            }
            else
            {
                // Without an edit request, the command shows the generic formatting image and
                // text.
                ImageUri = ItemImageUri;
                Caption = WpfTooltulItems.EditFormatting;
                Tooltip = string.Format(WpfTooltulItems.EditFormatting, Widget.Title);
            }


        }


        public VisualFormatMetadata EditRequest { get; private set; }
        public IWidgetV2 Widget { get; private set; }
        public IWidget OverridenWidget { get; set; }

        private object ExecutionBodyCore(object o)
        {
            // Only entries whose Item is a MeasureItem are kept, unless the widget is a
            // MembersListDocument, in which case all entries pass. The query is deferred until
            // ToArray below.
            var mdxFormats = from mf in Widget.Data.CloneMetadataFormats().Cast<WidgetMetadataFormat>()
                             where mf.Item is MeasureItem || Widget is Documents.Widgets.MembersListDocument
                             select mf;

            // ApplyFormats and CancelFormats are passed to the manager as its apply and cancel
            // callbacks.
            var styleManager = new StyleManager(mdxFormats.ToArray(), ApplyFormats, CancelFormats);
            // OverridenWidget, when set, replaces Widget only for the format provider. Data,
            // references and datasource still come from Widget.Data.
            IWidget widgetToUse = Widget;
            if (this.OverridenWidget != null)
            {
                widgetToUse = this.OverridenWidget;
            }
            var refsProvider = new WidgetUalRefsProvider(Widget.Data);
            styleManager.FormatProvider = WidgetFormatProvider<IWidgetV2>.CreateInstance(Widget.Data, refsProvider, widgetToUse);
            styleManager.UALRefsProvider = refsProvider;
            styleManager.DatasourceDocument = Widget.Data.Datasource;
            VisualFormat editRequestFormat = null;
            if (_item != null)
            {
                // Preselects the entry whose metadata key equals the key of the item's Assignable.
                // This is null when no entry matches.
                styleManager.Selected = styleManager.Formats.FirstOrDefault(f => ((IDictionaryElement)f.Metadata).Key == ((IDictionaryElement)_item.Assignable).Key);
                if (EditRequest != null)
                {
                    if (_item.HasFormats)
                    {
                        // A format of exactly the requested type that already exists on the item
                        // is reused for editing.
                        editRequestFormat = _item.Formats.Where(f => f.GetType() == EditRequest.FormatType).FirstOrDefault();
                    }
                    if (editRequestFormat == null)
                    {
                        // Otherwise a new format is created from the request. A new data bar,
                        // circle or square is added straight to the selected entry and applied,
                        // and no editor opens.
                        editRequestFormat = styleManager.FormatProvider.CreateInstance(EditRequest);
                        if(editRequestFormat is DataBarFormat || editRequestFormat is DataCircleFormat || editRequestFormat is DataSquareFormat)
                        {
                            styleManager.Selected.Formats.Add(editRequestFormat);
                            ApplyFormats(styleManager);
                            return null;
                        }
                    }
                }
            }
            
            // All other cases open the editor. editRequestFormat stays null when there is no item
            // or no edit request.
            var editCommand = (EditDataboundFormattingCommand)_env.CreateCommand("Env.EditDataboundFormatting");
            editCommand.Execute(styleManager, Widget,editRequestFormat);

            return null;
        }

        private void ApplyFormats(StyleManager manager)
        {
            // Maps each metadata object to its edited formats. ToDictionary throws if two entries
            // share the same Metadata.
            var hashedFormats = manager.Formats.ToDictionary(mf => mf.Metadata, mf => mf.Formats);
            var items =
                from dpi in Widget.Data.Panels.EnumerateAll()
                where hashedFormats.ContainsKey(dpi.Assignable)
                select new { DPI = dpi, Formats = hashedFormats[dpi.Assignable] };

            foreach (var unit in items)
            {
                // Reset replaces each matching panel item's formats with the edited list. Panel
                // items without an entry keep their formats.
                unit.DPI.Formats.Reset(unit.Formats);
            }
            // The refresh goes to the overriding widget's RefreshElement command when there is
            // one, and to the widget data otherwise.
            if (OverridenWidget != null)
            {
                OverridenWidget.CreateContextCommand("IntelliApp_RefreshElement").Execute();
            }
            else
            {
                Widget.Data.Refresh(false, true, true);
            }
        }

        /// <summary>
        /// Cancelling changes nothing, because only ApplyFormats writes formats back to the panel
        /// items.
        /// </summary>
        private void CancelFormats()
        {
        }
    }
}
