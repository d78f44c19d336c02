/*
 * Keeps a rich edit element and a rich-text context document in step in both directions.
 * ApplyCommand turns formatting commands from the document into calls on the element, over a range
 * carried in each command's CustomContext as "start;length". When the element ends a text-update
 * session, its RTF is pushed to the document through an RTF.Update command and RtfChanged is
 * raised. Selection changes and focus loss refresh the bold, italic, underline, font and alignment
 * commands from the element. The oFreezed flag is set during both directions, and while it is set
 * ApplyCommand does nothing.
 */
using System;
using Prism.Runtime.AES.Commands;
using LanveRel.Visualization.Canvas.GraphicElements.RichEdit;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.IntelliTheme;
using System.Windows.Forms;
using Prism.Runtime.Common;
using LanveRel.InformationSharing.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class RTBDocumentPropagator : IDisposable
    {
        /// <summary>
        /// Element whose events this instance handles; swapped only through the RTB setter so
        /// handlers stay attached to exactly the current element.
        /// </summary>
        private RichEditElement oRtb;
        private IRichTextDocument oDoc;
        /// <summary>
        /// Re-entry guard: true while a push in either direction is running, so ApplyCommand
        /// returns at once.
        /// </summary>
        private bool oFreezed;

        /// <summary>
        /// Requires a non-null document whose Parent is a ContextDocument, otherwise throws.
        /// Setting RTB subscribes the element's events before the command states are seeded.
        /// </summary>
        public RTBDocumentPropagator(RichEditElement rtb, IRichTextDocument doc)
        {
            if (doc == null)
                throw new System.NullReferenceException("Non null IRichTextDocument in Construction of RTBDocumentPropagator");
            if (doc.Parent == null || !(doc.Parent is ContextDocument))
                throw new ArgumentException("Document must be ContextDocument");
            RTB = rtb;
            oDoc = doc;
            // Seeding reads the whole-content properties (IsAllBold, FontName and so on), not the
            // current selection. Commands absent from ContextCommands are skipped.
            if (Document.ContextCommands.ContainsKey("ChangeFontToBold"))
                ((Document.ContextCommands["ChangeFontToBold"] as ChangeFontToBoldCommand)).State = RTB.RTData.IsAllBold;
            if (Document.ContextCommands.ContainsKey("ChangeFontToItalic"))
                (Document.ContextCommands["ChangeFontToItalic"] as ChangeFontToItalicCommand).State = RTB.RTData.IsAllItalic;
            if (Document.ContextCommands.ContainsKey("ChangeFontToUnderline"))
                (Document.ContextCommands["ChangeFontToUnderline"] as ChangeFontToUnderlineCommand).State = RTB.RTData.IsAllUnderline;
            if (Document.ContextCommands.ContainsKey("ChangeFontName"))
                (Document.ContextCommands["ChangeFontName"] as ChangeFontNameCommand).NewFontName = RTB.RTData.FontName;
            if (Document.ContextCommands.ContainsKey("ChangeFontSize"))
                (Document.ContextCommands["ChangeFontSize"] as ChangeFontSizeCommand).NewFontSize = RTB.RTData.FontSize;
        }

        /// <summary>
        /// Get the custom context information string of current document
        /// </summary>
        /// <returns>The custom context information string</returns>
        private string GetStringDataFromCurrentSelection()
        {
            // A negative SelectionStart means no selection and yields an empty string; a start of
            // 5 with length 3 yields "5;3".
            if (RTB.SelectionStart < 0) return string.Empty;
            else return RTB.SelectionStart + ";" + RTB.SelectionLength;
        }

        /// <summary>
        /// Get current selection information from custom context information string
        /// </summary>
        /// <param name="data">The custom context information string</param>
        /// <returns>Array of start and length information</returns>
        private int[] GetSelectionFromStringData(string data)
        {
            // Null or empty data maps to {-1, -1}. Otherwise the first two ';'-separated parts are
            // parsed and any further parts are ignored; int.Parse throws on non-numeric text.
            if (data == null || data == string.Empty)
                return new int[2] { -1, -1 };
            string[] input = data.Split(';');
            int[] results = new int[2] { int.Parse(input[0]), int.Parse(input[1]) };
            return results;
        }

        /// <summary>
        /// Resolves the range a command works on and records it in the command's CustomContext, so
        /// the range travels with the command. An existing CustomContext wins over the element's
        /// current selection.
        /// </summary>
        private int[] GetSelection(CCCommand cmd, bool clearIfEmptyLength)
        {
            int[] retVal = null;
            if (cmd.CustomContext == null || cmd.CustomContext.Equals(string.Empty))
            {
                // Only a real selection is copied into the command; otherwise CustomContext stays
                // empty and the whole-text fallback below applies.
                if (RTB.SelectionStart > -1)
                {
                    string cmdData = GetStringDataFromCurrentSelection();
                    cmd.CustomContext = cmdData;
                    retVal = new int[2] { RTB.SelectionStart, RTB.SelectionLength };
                }
            }
            // Whole-text fallback: with no selection and text of length 12, CustomContext becomes
            // "0;12" and the range is {0, 12}.
            if (string.IsNullOrEmpty(cmd.CustomContext)) cmd.CustomContext = "0;" + RTB.Text.Length;
            retVal = GetSelectionFromStringData(cmd.CustomContext);
            // With clearIfEmptyLength, a zero-length range such as "4;0" returns null instead of a
            // range.
            if (clearIfEmptyLength && retVal[1] < 1)
                retVal = null;
            return retVal;
        }

        /// <summary>
        /// This and the seven Update methods after it share one pattern: resolve the range with
        /// GetSelection, mark the command not undoable and leave the element untouched if there is
        /// none, else apply the command's value to that start and length.
        /// </summary>
        private void UpdateFontSize(ChangeFontSizeCommand command)
        {
            int[] CurrentSelection = GetSelection(command, false);
            if (CurrentSelection == null)
            {
                // Nothing was changed, so the command is flagged as having nothing to undo.
                command.SupportUndo = false;
                return;
            }
            RTB.UpdateFontSize(command.NewFontSize, CurrentSelection[0], CurrentSelection[1]);
        }

        private void UpdateFontName(ChangeFontNameCommand command)
        {
            int[] CurrentSelection = GetSelection(command, false);
            if (CurrentSelection == null)
            {
                command.SupportUndo = false;
                return;
            }
            RTB.UpdateFontName(command.NewFontName, CurrentSelection[0], CurrentSelection[1]);
        }

        private void UpdateToUnderline(ChangeFontToUnderlineCommand command)
        {
            int[] CurrentSelection = GetSelection(command, false);
            if (CurrentSelection == null)
            {
                command.SupportUndo = false;
                return;
            }
            RTB.UpdateToUnderline(command.IsUnderline, CurrentSelection[0], CurrentSelection[1]);
        }

        private void UpdateToItalic(ChangeFontToItalicCommand command)
        {
            int[] CurrentSelection = GetSelection(command, false);
            if (CurrentSelection == null)
            {
                command.SupportUndo = false;
                return;
            }
            RTB.UpdateToItalic(command.IsItalic, CurrentSelection[0], CurrentSelection[1]);
        }

        private void UpdateToBold(ChangeFontToBoldCommand command)
        {
            int[] CurrentSelection = GetSelection(command, false);
            if (CurrentSelection == null)
            {
                command.SupportUndo = false;
                return;
            }
            RTB.UpdateToBold(command.IsBold, CurrentSelection[0], CurrentSelection[1]);
        }

        private void UpdateBackColor(ChangeBackColorCommand command)
        {
            int[] CurrentSelection = GetSelection(command, false);
            if (CurrentSelection == null)
            {
                command.SupportUndo = false;
                return;
            }
            RTB.UpdateBackColor(command.NewColor, CurrentSelection[0], CurrentSelection[1]);
        }

        private void UpdateFontColor(ChangeFontColorCommand command)
        {
            int[] CurrentSelection = GetSelection(command, false);
            if (CurrentSelection == null)
            {
                command.SupportUndo = false;
                return;
            }
            RTB.UpdateForeColor(command.NewColor, CurrentSelection[0], CurrentSelection[1]);
        }

        private void UpdateTextAlign(TextAlignCommand command)
        {
            int[] CurrentSelection = GetSelection(command, false);
            if (CurrentSelection == null)
            {
                command.SupportUndo = false;
                return;
            }
            RTB.UpdateHorizontalAlignment(command.HorizontalAlignment, CurrentSelection[0], CurrentSelection[1]);
        }

        /// <summary>
        /// Mirrors the element's formatting into the document's toggle and value commands so the UI
        /// shows the current state. Each of the eight commands must be registered, since they are
        /// read here without a ContainsKey check.
        /// </summary>
        private void UpdateCommands()
        {
            // A read-only root document leaves all command states as they are.
            if ((((IDocument)oDoc).Root as PrismDocument).ReadOnly)
                return;

            bool isBold = false;
            bool isItalic = false;
            bool isUnderline = false;
            float fontSize = -1;
            string fontName = string.Empty;
            bool isAllSameHAlign = true;
            // Outside editing the whole content is described and alignment counts only if it is
            // uniform. While editing the values come from the selection, and isAllSameHAlign stays
            // true.
            if (!RTB.Editing)
            {
                isBold = RTB.RTData.IsAllBold;
                isItalic = RTB.RTData.IsAllItalic;
                isUnderline = RTB.RTData.IsAllUnderline;
                fontName = RTB.RTData.FontName;
                fontSize = RTB.RTData.FontSize;
                isAllSameHAlign = RTB.RTData.IsAllSameHAlign;
            }
            else
            {
                isBold = RTB.GetSelectionBold();
                isItalic = RTB.GetSelectionItalic();
                isUnderline = RTB.GetSelectionUnderline();
                fontName = RTB.GetSelectionFontName();
                fontSize = RTB.GetSelectionFontSize();
            }

            // Alignment is read from the selection in both modes.
            HorizontalAlignment HA = RTB.GetSelectionAlignment();

            (((IContext)Document).ContextCommands["ChangeFontToBold"] as ChangeFontToBoldCommand).State = isBold;
            (((IContext)Document).ContextCommands["ChangeFontToItalic"] as ChangeFontToItalicCommand).State = isItalic;
            (((IContext)Document).ContextCommands["ChangeFontToUnderline"] as ChangeFontToUnderlineCommand).State = isUnderline;
            (((IContext)Document).ContextCommands["ChangeFontName"] as ChangeFontNameCommand).NewFontName = fontName;
            (((IContext)Document).ContextCommands["ChangeFontSize"] as ChangeFontSizeCommand).NewFontSize = fontSize;
            (((IContext)Document).ContextCommands["TextAlignLeft"] as TextAlignCommand).State = isAllSameHAlign && HA == HorizontalAlignment.Left;
            (((IContext)Document).ContextCommands["TextAlignCenter"] as TextAlignCommand).State = isAllSameHAlign && HA == HorizontalAlignment.Center;
            (((IContext)Document).ContextCommands["TextAlignRight"] as TextAlignCommand).State = isAllSameHAlign && HA == HorizontalAlignment.Right;
        }

        /// <summary>
        /// Exposes the same re-entry flag used by ApplyCommand to other code in the assembly.
        /// </summary>
        internal bool Freezed
        {
            get { return oFreezed; }
            set { oFreezed = value; }
        }

        public RichEditElement RTB
        {
            // Unsubscribes the four handlers from the previous element before subscribing to the
            // new one; assigning null only unsubscribes.
            set
            {
                if (oRtb != null)
                {
                    oRtb.SelectionChanged -= RTB_SelectionChanged;
                    oRtb.TextUpdateSessionEnded -= RTB_TextUpdateSessionEnded;
                    oRtb.FocusGained -= RTB_FocusGained;
                    oRtb.FocusLost -= RTB_FocusLost;
                }
                oRtb = value;
                if (oRtb != null)
                {
                    oRtb.SelectionChanged += RTB_SelectionChanged;
                    oRtb.TextUpdateSessionEnded += RTB_TextUpdateSessionEnded;
                    oRtb.FocusGained += RTB_FocusGained;
                    oRtb.FocusLost += RTB_FocusLost;
                }
            }
            get { return oRtb; }
        }

        /// <summary>
        /// Pushes the element's RTF into the document after the user finishes a text-update
        /// session, then forwards the element's event arguments to RtfChanged.
        /// </summary>
        void RTB_TextUpdateSessionEnded(object sender, StringArrayEventArgs e)
        {
            // Set before executing so a command reaching ApplyCommand during this push is ignored.
            oFreezed = true;
            UpdateRTFCommand UpdateCmd = Document.CreateContextCommand("RTF.Update") as UpdateRTFCommand;
            UpdateCmd.Execute(RTB.RTF);
            if (RtfChanged != null)
                RtfChanged(this, e);
            oFreezed = false;
        }

        public IRichTextDocument Document { get { return oDoc; } }

        /// <summary>
        /// Applies a document command to the element. An UpdateRTFCommand replaces the RTF; at most
        /// one formatting update runs, chosen by the first matching type, and other commands are
        /// ignored.
        /// </summary>
        public void ApplyCommand(ICommand cmd)
        {
            if (oFreezed)
                return;
            oFreezed = true;
            if (cmd is UpdateRTFCommand)
            {
                // Old text and RTF are captured before the assignment so the event can report both
                // states.
                string OldText = RTB.Text;
                string OldRTF = RTB.RTF;
                RTB.RTF = (cmd as UpdateRTFCommand).NewRTF;
                string NewText = RTB.Text;
                // The new values are read back from the element, not the command, so the event
                // reports what the element holds after the assignment.
                string NewRTF = RTB.RTF;
                if (RtfChanged != null)
                    RtfChanged(this,
                        new StringArrayEventArgs(new string[4] { OldRTF, NewRTF, OldText, NewText }));
            }
            if (cmd is ChangeFontToBoldCommand)
                UpdateToBold(cmd as ChangeFontToBoldCommand);
            else if (cmd is ChangeFontToItalicCommand)
                UpdateToItalic(cmd as ChangeFontToItalicCommand);
            else if (cmd is ChangeFontToUnderlineCommand)
                UpdateToUnderline(cmd as ChangeFontToUnderlineCommand);
            else if (cmd is ChangeFontSizeCommand)
                UpdateFontSize(cmd as ChangeFontSizeCommand);
            else if (cmd is ChangeFontNameCommand)
                UpdateFontName(cmd as ChangeFontNameCommand);
            else if (cmd is ChangeFontColorCommand)
                UpdateFontColor(cmd as ChangeFontColorCommand);
            else if (cmd is ChangeBackColorCommand)
                UpdateBackColor(cmd as ChangeBackColorCommand);
            else if (cmd is TextAlignCommand)
                UpdateTextAlign(cmd as TextAlignCommand);

            oFreezed = false;
        }

        /// <summary>
        /// Losing focus re-syncs the command states, as a selection change does.
        /// </summary>
        void RTB_FocusLost(object sender, EventArgs e)
        {
            UpdateCommands();
        }

        void RTB_FocusGained(object sender, EventArgs e)
        {
        }

        void RTB_SelectionChanged(object sender, EventArgs e)
        {
            UpdateCommands();
        }

        /// <summary>
        /// Raised from both directions: from ApplyCommand with the four-string array, and after a
        /// text-update session with the element's own arguments.
        /// </summary>
        public event StringArrayEventHandler RtfChanged;

        /// <summary>
        /// Detaches all element handlers through the RTB setter; the document reference is kept.
        /// </summary>
        public void Dispose()
        {
            RTB = null;
        }
    }
}
