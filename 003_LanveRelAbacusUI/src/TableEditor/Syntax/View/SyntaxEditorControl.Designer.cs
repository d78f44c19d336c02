namespace LanveRel.Abacus.UI.TableEditor.Syntax.View
{
    partial class SyntaxEditorControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                ActiproSoftware.SyntaxEditor.SemanticParserService.Stop();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ActiproSoftware.SyntaxEditor.Document document1 = new ActiproSoftware.SyntaxEditor.Document();
            this.syntaxEditor = new ActiproSoftware.SyntaxEditor.SyntaxEditor();
            this.SuspendLayout();
            // 
            // syntaxEditor
            // 
            this.syntaxEditor.AllowDrop = true;
            this.syntaxEditor.BracketHighlightingInclusive = true;
            this.syntaxEditor.BracketHighlightingVisible = true;
            this.syntaxEditor.DefaultContextMenuEnabled = false;
            this.syntaxEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            document1.AutoCaseCorrectEnabled = true;
            this.syntaxEditor.Document = document1;
            this.syntaxEditor.IndentationGuidesVisible = false;
            this.syntaxEditor.IndentType = ActiproSoftware.SyntaxEditor.IndentType.None;
            this.syntaxEditor.IndicatorMarginVisible = false;
            this.syntaxEditor.IndicatorMarginWidth = 0;
            this.syntaxEditor.IntelliPrompt.ParameterInfo.HideOnParentFormDeactivate = true;
            this.syntaxEditor.LineNumberMarginWidth = 0;
            this.syntaxEditor.Location = new System.Drawing.Point(0, 0);
            this.syntaxEditor.Margin = new System.Windows.Forms.Padding(4);
            this.syntaxEditor.Name = "syntaxEditor";
            this.syntaxEditor.ScrollBarType = ActiproSoftware.SyntaxEditor.ScrollBarType.None;
            this.syntaxEditor.Size = new System.Drawing.Size(476, 73);
            this.syntaxEditor.SplitType = ActiproSoftware.SyntaxEditor.SyntaxEditorSplitType.None;
            this.syntaxEditor.TabIndex = 0;
            this.syntaxEditor.UserMarginWidth = 0;
            this.syntaxEditor.WordWrap = ActiproSoftware.SyntaxEditor.WordWrapType.Token;
            // 
            // SyntaxEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.syntaxEditor);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SyntaxEditorControl";
            this.Size = new System.Drawing.Size(476, 73);
            this.ResumeLayout(false);
        }

        #endregion

        private ActiproSoftware.SyntaxEditor.SyntaxEditor syntaxEditor;
    }
}
