/*
 * Opens a floating modal style editor seeded with the grid report's header, body and values
 * styles, and applies the user's edits through callbacks. Style edits are copied back into the
 * formatting template, the appearance generation is raised and the element is refreshed. A colour
 * change is passed on to the IntelliTheme_UpdateOrigin command. The context must be a
 * MemberRangesDocument whose Parent is the GridDocument.
 */
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.InformationSharing.Tools.TemplateStyles;
using Prism.Runtime.AES.Documents;
using System.Drawing;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("FormatCells",true,true)]
    public class FormatCellsCommand:DocCommand
    {
        /// <summary>
        /// Starts as true in both constructors and is exposed through AutoUpdate.
        /// </summary>
        protected bool autoUpdate;

        #region Constructors
        public FormatCellsCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
            autoUpdate = true;
        }

        public FormatCellsCommand(IContext document,object[] args)
            : base(document,args)
        {
            SupportUndo = false;
            autoUpdate = true;
        }
        #endregion

        #region Command Routines
        public override void ExecutionBody()
        {
            LoadFormattingDialog();
        }

        protected void LoadFormattingDialog()
        {            
            // A context that is not a MemberRangesDocument, or a parent that is not a
            // GridDocument, gives null here and the next line throws.
            GridDocument doc = ((_document as MemberRangesDocument).Parent as GridDocument);
            // Each style is keyed by its type, and OnNamedStyleUpdated reads the edited styles
            // back by the same three keys.
            NamedStyles styles = new NamedStyles(doc.Theme.Origin);            
            styles.Add(new NamedStyle(doc.Report.Appearance.FormattingTemplate.HeaderFormat.Style, NamedStyle.AVAILBLE_STYLE_TYPES.HEADER));
            styles.Add(new NamedStyle(doc.Report.Appearance.FormattingTemplate.BodyFormat.Style, NamedStyle.AVAILBLE_STYLE_TYPES.BODY));
            styles.Add(new NamedStyle(doc.Report.Appearance.FormattingTemplate.ValuesFormat.Style, NamedStyle.AVAILBLE_STYLE_TYPES.VALUES));
            // The dialog gets the styles plus both callbacks; it applies changes by calling those
            // callbacks, not through a return value.
            _env.FrameManager.ShowFloatingModal(typeof(StyleUpdateView), new object[] { styles,new NamedStyleUpdatedDelegate(OnNamedStyleUpdated), new ThemeUpdatedDelegate(OnThemeUpdate)});
            doc.Report.Appearance.NewFormatApplied = true;
            // Incrementing the generation, for example from 4 to 5, together with NewFormatApplied
            // marks the appearance as changed.
            doc.Report.Appearance.CurrentGeneration = doc.Report.Appearance.CurrentGeneration + 1;
        }

        private void OnNamedStyleUpdated(NamedStyles nStyles)
        {
            GridDocument doc = ((_document as MemberRangesDocument).Parent as GridDocument);
            // Expects the returned collection to hold all three style types; each one replaces the
            // template style of the same type.
            doc.Report.Appearance.FormattingTemplate.HeaderFormat.Style = nStyles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style;
            doc.Report.Appearance.FormattingTemplate.BodyFormat.Style = nStyles[NamedStyle.AVAILBLE_STYLE_TYPES.BODY].Style;
            doc.Report.Appearance.FormattingTemplate.ValuesFormat.Style = nStyles[NamedStyle.AVAILBLE_STYLE_TYPES.VALUES].Style;            
            doc.Report.Appearance.NewFormatApplied = true;
            doc.Report.Appearance.CurrentGeneration = doc.Report.Appearance.CurrentGeneration + 1;
            // Refreshes the element so the new styles are redrawn.
            doc.CreateContextCommand("Element_Refresh").Execute();
        }

        private void OnThemeUpdate(Color color)
        {
            GridDocument doc = ((_document as MemberRangesDocument).Parent as GridDocument);
            UpdateThemeOriginCommand updateThemeOriginCommand = doc.CreateContextCommand("IntelliTheme_UpdateOrigin") as UpdateThemeOriginCommand;
            // The theme change is run with undo turned off.
            updateThemeOriginCommand.SupportUndo = false;
            updateThemeOriginCommand.Execute(color);
        }

        public bool AutoUpdate
        {
            get
            {
                return autoUpdate;
            }
            set
            {
                autoUpdate = value;
            }
        }

        public override object Clone()
        {
            return new FormatCellsCommand(_document);
        }
        #endregion
    }
}
