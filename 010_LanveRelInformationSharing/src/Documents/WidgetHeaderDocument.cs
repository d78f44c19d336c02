/*
 * Models a widget's header, whose font, font color, background color and alignment are stored in
 * the parent element's theme under header entries rather than in the header itself. When the
 * parent lies on a SheetDocument and its font flags include Header, the parent-taking constructors
 * and SetParent seed font context commands from the theme's header font. GiveContextToHeader and
 * ClearHeaderContext add the header to, or remove it from, the parent's context list. When a
 * command finishes, the result is written into the theme, the prior value is kept on undoable
 * commands, and sibling font commands are synced. The command is then forwarded to the parent
 * view's header propagator.
 */
namespace LanveRel.InformationSharing.Documents
{
    using System.Collections.Generic;
    using System.Drawing;

    using LanveRel.InformationSharing.CanvasViews;
    using LanveRel.InformationSharing.Serialization;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.AES.IntelliTheme;
    using Prism.Runtime.Common.Serialization;

    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontSizeCommand", PrismEnvironmentType.FullEnvironment)]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontNameCommand", PrismEnvironmentType.FullEnvironment)]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontCommand", PrismEnvironmentType.FullEnvironment)]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontToBoldCommand", PrismEnvironmentType.FullEnvironment)]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontToItalicCommand", PrismEnvironmentType.FullEnvironment)]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontToUnderlineCommand", PrismEnvironmentType.FullEnvironment)]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontColorCommand", PrismEnvironmentType.FullEnvironment)]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand", PrismEnvironmentType.FullEnvironment)]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignLeftCommand", PrismEnvironmentType.FullEnvironment)]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignRightCommand", PrismEnvironmentType.FullEnvironment)]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignCenterCommand", PrismEnvironmentType.FullEnvironment)]
    public class WidgetHeaderDocument : HistoryDocument
    {
        public const string _XmlRoot = "WidgetHeader";

        public WidgetHeaderDocument(ElementWithHeaderDocument parent)
            : base(parent)
        {
            this._env.RDT.AddDocument(this);

            // The flag test is a bit mask: with FontDefs containing Header plus other bits, the
            // AND leaves exactly Header and the check passes.
            if ((parent.Parent != null) && (parent.Parent is SheetDocument) && (parent.FontDefs & ThemeFontDefs.Header) == ThemeFontDefs.Header)
            {
                ThemeFontDef hFont = parent.Theme.TryGetFontDef(ThemeFontDefs.Header);
                if (hFont != null)
                {
                    // Each of the five font commands is seeded only if registered under that key;
                    // a missing key is skipped silently.
                    if (this.ContextCommands.ContainsKey("ChangeFontName"))
                        (this.ContextCommands["ChangeFontName"] as ChangeFontCommand).SetFont(hFont.Font);
                    if (this.ContextCommands.ContainsKey("ChangeFontSize"))
                        (this.ContextCommands["ChangeFontSize"] as ChangeFontCommand).SetFont(hFont.Font);
                    if (this.ContextCommands.ContainsKey("ChangeFontToBold"))
                        (this.ContextCommands["ChangeFontToBold"] as ChangeFontCommand).SetFont(hFont.Font);
                    if (this.ContextCommands.ContainsKey("ChangeFontToItalic"))
                        (this.ContextCommands["ChangeFontToItalic"] as ChangeFontCommand).SetFont(hFont.Font);
                    if (this.ContextCommands.ContainsKey("ChangeFontToUnderline"))
                        (this.ContextCommands["ChangeFontToUnderline"] as ChangeFontCommand).SetFont(hFont.Font);
                }
            }

            // Every parent-taking constructor starts with left alignment marked as the active
            // alignment state.
            this.UpdateStateCommand("TextAlignLeft", true);

            this._restrictedContext = true;
        }

        public WidgetHeaderDocument(ElementWithHeaderDocument parent, string did)
            : base(parent, did)
        {
            this._env.RDT.AddDocument(this);

            // Unlike the first constructor, this one uses GetFontDef without a null check, so it
            // relies on a header font definition existing, and it seeds ChangeFont and
            // ChangeFontColor rather than the five individual font commands.
            if ((parent.Parent != null) && (parent.Parent is SheetDocument) && (parent.FontDefs & ThemeFontDefs.Header) == ThemeFontDefs.Header)
            {                
                ThemeFontDef hFont = parent.Theme.GetFontDef(ThemeFontDefs.Header);
                if (this.ContextCommands.ContainsKey("ChangeFont"))
                    (this.ContextCommands["ChangeFont"] as ChangeFontCommand).SetFont(hFont.Font);
                if (this.ContextCommands.ContainsKey("ChangeFontColor"))
                    (this.ContextCommands["ChangeFontColor"] as ChangeColorCommand).SetColor(hFont.Color);
            }

            this.UpdateStateCommand("TextAlignLeft", true);

            this._restrictedContext = true;
        }

        /// <summary>
        /// No parent: the document is not added to the RDT and no commands are seeded from a theme.
        /// </summary>
        public WidgetHeaderDocument(Environment env, string did)
            : base(env, did)
        {
            this._restrictedContext = true;
        }

        public void GiveContextToHeader()
        {
            // Passes only this DID, and only when the parent does not already hold it in context.
            if ((Parent != null) && !Parent.ContextDocuments.ContainsKey(this.DID))
            {
                Parent.UpdateContext(this.DID);
            }
        }

        public void ClearHeaderContext()
        {
            if ((Parent != null) && Parent.ContextDocuments.ContainsKey(this.DID))
            {
                // Rebuilds the context from every other DID, in order; for a context of A, H, B,
                // where H is this header, the new context is A, B.
                List<string> newContext = new List<string>();
                for (int i = 0; i < Parent.ContextDocuments.Count; i++)
                {
                    if (Parent.ContextDocuments[i].DID != this.DID)
                    {
                        newContext.Add(Parent.ContextDocuments[i].DID);
                    }
                }
                Parent.UpdateContext(newContext.ToArray());
            }
        }

        public ElementWithHeaderDocument Parent
        {
            // Hides the base Parent; yields null when the parent is not an
            // ElementWithHeaderDocument.
            get { return base.Parent as ElementWithHeaderDocument; }
        }

        public override void SetParent(ContextDocument parent)
        {
            // The base call comes first so the parent is attached before its theme is read; the
            // cast in the condition requires the parent to be an ElementWithHeaderDocument.
            base.SetParent(parent);
            if ((parent != null) && (parent.Parent is SheetDocument) && ((parent as ElementWithHeaderDocument).FontDefs & ThemeFontDefs.Header) == ThemeFontDefs.Header)
            {
                ThemeFontDef hFont = (parent as IThemed).Theme.TryGetFontDef(ThemeFontDefs.Header);
                if (hFont != null)
                {
                    if (this.ContextCommands.ContainsKey("ChangeFont"))
                        (this.ContextCommands["ChangeFont"] as ChangeFontCommand).SetFont(hFont.Font);
                    if (this.ContextCommands.ContainsKey("ChangeFontColor"))
                        (this.ContextCommands["ChangeFontColor"] as ChangeColorCommand).SetColor(hFont.Color);
                }
            }
        }

        public override void OnCommandExecutionFinished(Runtime.AES.Commands.ICommand source, CommandEventArgs e)
        {
            // The base handler runs before the theme is changed, the reverse of CriteriaDocument,
            // which notifies its view first.
            base.OnCommandExecutionFinished(source, e);

            if (source is ChangeFontCommand)
            {
                ChangeFontCommand cmd = source as ChangeFontCommand;

                // The new font is derived from the theme's current header font; that font is
                // stored on the command only when it supports undo, so undo has the old value.
                Font prevFont = this.Parent.Theme[ThemeFontDefs.Header].Font;
                Font newFont = cmd.ModifyAndSetAsNew(prevFont);
                if (cmd.SupportUndo)
                {
                    cmd.PreviousFont = prevFont;
                }
                this.Parent.Theme.SetFont(ThemeFontDefs.Header, newFont);

                // Keeps the other font commands' displayed state in line with the font just
                // applied, so bolding leaves ChangeFontToBold.State true.
                if (this.ContextCommands.ContainsKey("ChangeFontName"))
                    (this.ContextCommands["ChangeFontName"] as ChangeFontNameCommand).NewFontName = newFont.Name;
                if (this.ContextCommands.ContainsKey("ChangeFontSize"))
                    (this.ContextCommands["ChangeFontSize"] as ChangeFontSizeCommand).NewFontSize = newFont.Size;
                if (this.ContextCommands.ContainsKey("ChangeFontToItalic"))
                    (this.ContextCommands["ChangeFontToItalic"] as ChangeFontToItalicCommand).State = newFont.Italic;
                if (this.ContextCommands.ContainsKey("ChangeFontToBold"))
                    (this.ContextCommands["ChangeFontToBold"] as ChangeFontToBoldCommand).State = newFont.Bold;
                if (this.ContextCommands.ContainsKey("ChangeFontToUnderline"))
                    (this.ContextCommands["ChangeFontToUnderline"] as ChangeFontToUnderlineCommand).State = newFont.Underline;
            }
            else if (source is ChangeFontColorCommand)
            {
                ChangeFontColorCommand cmd = source as ChangeFontColorCommand;
                if (cmd.SupportUndo)
                {
                    cmd.PreviousColor = this.Parent.Theme[ThemeFontDefs.Header].Color;
                }
                this.Parent.Theme.SetFontColor(ThemeFontDefs.Header, cmd.NewColor);
            }
            else if (source is ChangeBackColorCommand)
            {
                ChangeBackColorCommand cmd = source as ChangeBackColorCommand;
                if (cmd.SupportUndo)
                {
                    // Background changes use the WidgetHeaderBackground body color, not the header
                    // font entry, for both the saved and the new color.
                    cmd.PreviousColor = this.Parent.Theme[ThemeBodyColorDefs.WidgetHeaderBackground].MainColor;
                }
                this.Parent.Theme.SetBodyColor(ThemeBodyColorDefs.WidgetHeaderBackground, cmd.NewColor);
            }
            else if (source is LanveRel.InformationSharing.Commands.TextAlignCommand)
            {
                this.Parent.Theme.SetTextAlign(ThemeFontDefs.Header, (source as LanveRel.InformationSharing.Commands.TextAlignCommand).HorizontalAlignment);
            }
            
            // Runs for every command, including types not handled above, whenever the parent's
            // view implements ITitledElement.
            if ((this.Parent.View != null) && (this.Parent.View is ITitledElement))
            {
                (this.Parent.View as ITitledElement).HeaderPropagator.ApplyCommand(source);
            }
        }
    }
}
