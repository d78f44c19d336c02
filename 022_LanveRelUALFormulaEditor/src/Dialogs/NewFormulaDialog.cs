namespace LanveRel.UALFormulaEditor.Dialogs
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Prism.Libraries.QuestionComposition.Data.Calculations;
	using Prism.Runtime.AES.Views;
	using Prism.Runtime.Common;

	/// <summary>
	/// The formula editor as a dialog for a new repository calculation. 010's
	/// AddFormulaIntoRepositoryCommand opens it by name with a grid's formula and
	/// NewFormulaMode.Repository. The formula is shown in the editor; OK checks it and closes with
	/// OK, and the command then stores a copy of it in the metadata cache. An invalid formula keeps
	/// the dialog open; Cancel closes it with Cancel.
	/// </summary>
	public class NewFormulaDialog : FloatingView
	{
		private FormulaEditorView _editor;
		private Button _ok;
		private Button _cancel;

		public NewFormulaDialog(Prism.Runtime.AES.Host.Environment env) : base(env)
		{
			_editor = new FormulaEditorView(env);
			_editor.Dock = DockStyle.Fill;

			_ok = new Button { Text = "OK", Width = 70 };
			_ok.Click += new EventHandler(_ok_Click);
			_cancel = new Button { Text = "Cancel", Width = 70 };
			_cancel.Click += new EventHandler(_cancel_Click);
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
			buttons.Controls.Add(_cancel);
			buttons.Controls.Add(_ok);

			this.Controls.Add(_editor);
			this.Controls.Add(buttons);
			this.Title = "New Formula";
		}

		public override Size ViewDefaultSize
		{
			get { return new Size(520, 260); }
		}

		/// <summary>
		/// args: the formula (a CalculatedMember) and its NewFormulaMode (Repository).
		/// </summary>
		public override bool LoadView(params object[] args)
		{
			_editor.PreviewFormula((CalculatedMember)args[0]);
			return true;
		}

		private void _ok_Click(object sender, EventArgs e)
		{
			if(!_editor.IsValid(true))
				return;
			this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.OK);
			this.ParentForm.Close();
		}

		private void _cancel_Click(object sender, EventArgs e)
		{
			this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.Cancel);
			this.ParentForm.Close();
		}
	}
}
