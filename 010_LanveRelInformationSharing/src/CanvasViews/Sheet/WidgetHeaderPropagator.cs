/*
 * Keeps a widget's header text box in step with the header document and its theme. The constructor
 * applies the theme's header font and alignment. ApplyCommand maps incoming theme and alignment
 * commands onto the box, and the focus handlers turn an edit of the box text into a rename of the
 * owning widget document. The _freezed flag is shared between ApplyCommand and the focus-lost
 * handler, so commands that arrive while either one is running are dropped instead of being
 * handled again.
 */
using System;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.IntelliAppServices;

using Prism.Runtime.AES;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class WidgetHeaderPropagator
    {
        private SITextBox _box;
        /// <summary>
        /// Re-entrancy guard: while it is true, ApplyCommand returns at once. It can also be read
        /// and set from inside the assembly through Freezed.
        /// </summary>
        private bool _freezed;
        private WidgetHeaderDocument _doc;
        private TitledHeaderOwner _parent;

        public WidgetHeaderPropagator(TitledHeaderOwner parent, SITextBox tb, WidgetHeaderDocument doc)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            PrismNullArgumentException.VerifyNotNull(tb, "tb");
            PrismNullArgumentException.VerifyNotNull(doc, "doc");

            _doc = doc;
            _box = tb;
            _parent = parent;

            // The header font def is applied only when the widget document's theme supports it;
            // otherwise the box keeps its existing font, alignment and colors.
            if (doc.Parent.Theme.IsSupported(Runtime.AES.IntelliTheme.ThemeFontDefs.HeaderFontDef))
                {
                    var fontdef = doc.Parent.Theme.GetFontDef(Runtime.AES.IntelliTheme.ThemeFontDefs.HeaderFontDef);
                    
                    _box.Updating = true;
                    _box.TextAlign = fontdef.TextAlign;
                    _box.Font = fontdef.Font;
                    _parent.UpdateTitleBoxColors();
                    _box.Updating = false;
                }
            _box.FocusGained += new EventHandler(_box_FocusGained);
            _box.FocusLost += new EventHandler(_box_FocusLost);
        }
        #region private

        private void UpdateFont(Runtime.AES.IntelliTheme.ChangeFontCommand command)
        {
            _box.Font = command.NewFont;
            // The repaint happens only when the box is not in edit mode; UpdateTextAlign and
            // UpdateColors use the same check.
            if (!_box.IsEditing)
                _box.Invalidate();
        }

        

        /// <summary>
        /// The command's color is passed as the fore color, and the theme's Main body color as the
        /// back color.
        /// </summary>
        private void UpdateForeColor(Runtime.AES.IntelliTheme.ChangeColorCommand command)
        {
            UpdateColors(command.NewColor, Document.Parent.Theme[Runtime.AES.IntelliTheme.ThemeBodyColorDefs.Main].MainColor);
        }

        internal void UpdateTextAlign(System.Windows.Forms.HorizontalAlignment align)
        {
            _box.TextAlign = align;
            if (!_box.IsEditing)
                _box.Invalidate();
        }

        internal void UpdateColors(System.Drawing.Color foreColor,
System.Drawing.Color backColor)
        {
            _parent.UpdateTitleBoxColors();
            if (!_box.IsEditing)
                _box.Invalidate();
        }

        #endregion

        internal bool Freezed
        {
            set { _freezed = value; }
            get { return _freezed; }
        }
        public WidgetHeaderDocument Document
        {
            get { return _doc; }
        }
        public ElementWithHeaderDocument WidgetDocument
        {
            get { return _doc.Parent; }
        }
        /// <summary>
        /// Handles one theme or alignment command, holding _freezed for the duration so that a
        /// command raised during handling is ignored. ThemeOriginModifiedCommand is tested on its
        /// own, outside the chain below, so it refreshes colors and then still goes through the
        /// font, color and alignment checks.
        /// </summary>
        public void ApplyCommand(ICommand cmd)
        {

            if (_freezed)
                return;
            _freezed = true;

            if (cmd is Runtime.AES.IntelliTheme.ThemeOriginModifiedCommand)
                UpdateColors(_parent.Theme[Runtime.AES.IntelliTheme.ThemeFontDefs.HeaderFontDef].Color,
                    _parent.Theme[Runtime.AES.IntelliTheme.ThemeBodyColorDefs.Main].MainColor);
            // Only the first matching command type in this else-if chain is applied, and the
            // back-color case repaints even while the box is being edited.
            if(cmd is Runtime.AES.IntelliTheme.ChangeFontCommand)
                UpdateFont(cmd as Runtime.AES.IntelliTheme.ChangeFontCommand);
            else if (cmd is Runtime.AES.IntelliTheme.ChangeFontColorCommand)
                UpdateForeColor(cmd as Runtime.AES.IntelliTheme.ChangeColorCommand);
            else if (cmd is Runtime.AES.IntelliTheme.ChangeBackColorCommand)
            {
                _parent.UpdateTitleBoxColors();
                _box.Invalidate();
            }
            else if (cmd is Commands.TextAlignCommand)
            {
                UpdateTextAlign((cmd as Commands.TextAlignCommand).HorizontalAlignment);
            }
                

            _freezed = false;
        }


        void _box_FocusGained(object sender, EventArgs e)
        {
            _doc.GiveContextToHeader();
        }

        void _box_FocusLost(object sender, EventArgs e)
        {
            // A rename is issued only when the box text differs from the widget title: with title
            // "Sales" and text "Sales Q1" it renames, while equal text just releases the header
            // context. _freezed is held across the rename so that commands it triggers are not
            // applied back to the box.
            if (!WidgetDocument.Title.Equals(_box.Text))
            {
                
                _freezed = true;
                RenameDocumentCommand cmd = WidgetDocument.CreateContextCommand("Document_Rename") as RenameDocumentCommand;
                cmd.Execute(_box.Text,true);
                
                _freezed = false;
            }

            // The header context is cleared whether or not a rename happened.
            _doc.ClearHeaderContext();
        }
    }
}
