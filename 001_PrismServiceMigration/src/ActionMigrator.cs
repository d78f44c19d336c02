/*
 * Migrates desktop text-button widgets into service action-button widgets. CanMigrate lets through
 * only buttons whose action is one of eight listed types. ConvertData marks the target as an
 * action button and converts the action through ConvertAction, and the widget's title and tooltip
 * are then read back from that converted action. ConvertOptions reads the desktop theme to decide
 * whether the button renders as a plain link or a styled button, and then hands the options to the
 * base class.
 */
using System;
using System.Drawing;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Service.Serialization;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Actions;
using LanveRel.InformationSharing.Actions.Widgets;
using Prism.Runtime.Common.Drawing;
using X = LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices;
using System.Dynamic;
using System.Runtime.CompilerServices;
using Prism.Runtime.AES.Host;

namespace Prism.Service.Migration
{
    public class ActionMigrator : WidgetMigratorBase<TextButtonDocument, ActionDocument>
    {
        /// <summary>
        /// Browse-to and export-to-Excel actions are rebuilt as service action types bound to the
        /// target widget's environment, with their parameter values copied key by key; any other
        /// action is returned as a clone of the desktop action.
        /// </summary>
        ActionBase ConvertAction(TextButtonDocument desktopWidget, ActionDocument serviceWidget)
        {
            var action = desktopWidget.Action;
            if (action is BrowseToAction)
            {
                var newAction = new Service.Actions.BrowseToAction(serviceWidget.GetEnvironment());
                // The desktop parameters are looked up by their stored names and mapped to shorter
                // service keys: "Param Seperator" to "sep", "Destination URL" to "target" and
                // "Destination PARAM" to "param".
                newAction.Parameters["sep"].Assign(action.Parameters["Param Seperator"]);
                newAction.Parameters["target"].Assign(action.Parameters["Destination URL"]);
                newAction.Parameters["param"].Assign(action.Parameters["Destination PARAM"]);
                newAction.Tooltip = action.Tooltip;
                newAction.Caption = action.Caption;
                return newAction;
            }
            else if (action is ExportToExcelAction)
            {
                var newAction = new Service.Actions.ExportToExcelAction(serviceWidget.GetEnvironment());
                newAction.Parameters["Widget to Export"].Assign( action.Parameters["Widget to Export"]);
                newAction.Tooltip = action.Tooltip;
                newAction.Caption = action.Caption;
                return newAction;
            }
            return action.Clone();
        }
        /// <summary>
        /// A button migrates only when its action is one of these eight types; a null action fails
        /// every check, so the result is false.
        /// </summary>
        protected override bool CanMigrate(TextButtonDocument desktopWidget)
        {
            return
                desktopWidget.Action is ApplyScopeAction ||
                desktopWidget.Action is RefreshAllDocument ||
                desktopWidget.Action is RefreshWidgetsAction ||
                desktopWidget.Action is RefreshSheet ||
                desktopWidget.Action is ClearSelectionAction ||
                desktopWidget.Action is ScriptAction ||
                desktopWidget.Action is ExportToExcelAction ||
                desktopWidget.Action is BrowseToAction;
        }
        protected override void ConvertData(TextButtonDocument desktopWidget, ActionDocument serviceWidget)
        {
            if (desktopWidget.Action == null) return;

            // Both the enum widget type and the string type identifier are set on the target
            // widget.
            serviceWidget.WidgetTypeTEMPSUPPORT = WidgetType.ActionButton;
            serviceWidget.Type = "action/button";
            dynamic options = newd.Activate().options();
            options.clientSideBody = null;

            serviceWidget.Action = this.ConvertAction(desktopWidget, serviceWidget);
            
            // The title and tooltip come from the converted action, so the desktop caption and
            // tooltip reach the widget only through ConvertAction.
            serviceWidget.Title = serviceWidget.Action.Caption;
            serviceWidget.Tooltip = serviceWidget.Action.Tooltip;
        }
        protected override dynamic ConvertOptions(TextButtonDocument desktopWidget, ActionDocument serviceWidget, dynamic options)
        {
            var theme = desktopWidget.Theme;
            var color = theme.GetColorDef(ThemeBodyColorDefs.Foreground);
            var fontDef = theme.GetFontDef(ThemeFontDefs.Normal);
            var borderDef = theme[ThemeBorderDefs.Normal,ThemeBorderDefs.Active];
            dynamic style = fontDef.ToCss();
            // When both stops of the foreground color are fully transparent (alpha 0), the button
            // becomes a link that carries only the font style. Otherwise it is a button whose
            // background is the average of the two stops and whose border color comes from the
            // normal/active border definition.
            if (color.C1.A == 0 && color.C2.A == 0)
            {
                options.type = "link";
            }
            else
            {
                options.type = "button";
                style.backgroundColor = CColors.Avg(color.C1, color.C2).ToWebColor(WebColorTransparentMode.Include);
                style.borderColor = (borderDef.Color).ToWebColor();
            }
            // The font definition is applied after the background and border entries have been
            // set, and the finished style object is then stored on the options.
            fontDef.ApplyToStyle((object)style);
            options.style = style;

            return base.ConvertOptions(desktopWidget, serviceWidget, (object)options);
        }
    }
}
