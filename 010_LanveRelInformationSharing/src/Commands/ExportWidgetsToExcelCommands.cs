using System;
using System.IO;
using System.Windows.Forms;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.ObjectModel;
using SpreadsheetGear;

namespace LanveRel.InformationSharing.Commands
{
	/// <summary>
	/// Exports the widget (grid, chart, list ...) the command is attached to into an Excel file in
	/// the temp folder and opens it. EnumValue holds the ExportToExcel.ExportStyle flags the grid
	/// menu toggles (merged 2, grouped 4, all cells 8, formatting 16); ExportToExcelAction sets 24;
	/// the author window's menu items hand their choice as CommandParameter.
	/// </summary>
	[CommandSettings(Key, true, true)]
	public class ExportWidgetsToExcelCommand : DocCommand
	{
		public const string Key = "ExportWidgetsToExcel";

		public ExportWidgetsToExcelCommand(IContext document)
			: base(document)
		{
			SupportUndo = false;
		}

		public ExportWidgetsToExcelCommand(IContext document, object[] args)
			: base(document, args)
		{
			SupportUndo = false;
		}

		public int EnumValue { get; set; }

		/// <summary>
		/// A menu item's Tag, one bit a choice (2 merged, 4 merged with formatting, 8 grouped, 16
		/// grouped with formatting, 32 all cells, 64 all cells with formatting), taken as EnumValue.
		/// </summary>
		public override string CommandParameter
		{
			get { return base.CommandParameter; }
			set
			{
				base.CommandParameter = value;
				int tag = int.Parse(value);
				ExportToExcel.ExportStyle style = tag <= 4 ? ExportToExcel.ExportStyle.Merged
					: tag <= 16 ? ExportToExcel.ExportStyle.Grouped : ExportToExcel.ExportStyle.AllCells;
				EnumValue = (int)((tag & 0x54) != 0 ? style | ExportToExcel.ExportStyle.Formating : style);
			}
		}

		public override void ExecutionBody()
		{
			string fileName = ExportWidgetToExcel.TempFileName(Document as IDocument);
			ExportWidgetToExcel.Write(Document as IDocument, (ExportToExcel.ExportStyle)EnumValue, fileName);
			new ExportToExcel().OpenWorkbook(fileName);
		}

		public override object Clone()
		{
			ExportWidgetsToExcelCommand clone = new ExportWidgetsToExcelCommand(_document);
			clone.EnumValue = EnumValue;
			return clone;
		}
	}

	/// <summary>
	/// Exports the widget's question-answer data to Excel. Run with a text (tab separated columns,
	/// one row per line, as SaveAsTemporaryExcelCommand passes the clipboard text) the text is
	/// written cell by cell; run without, the widget itself is exported. The file goes to the temp
	/// folder and is opened when the command runs with UI.
	/// </summary>
	[CommandSettings(Key, true, true)]
	public class ExportQADataToExcelCommand : DocCommand
	{
		public const string Key = "ExportQADataToExcel";

		private string oText;

		public ExportQADataToExcelCommand(IContext document)
			: base(document)
		{
			SupportUndo = false;
		}

		public ExportQADataToExcelCommand(IContext document, object[] args)
			: base(document, args)
		{
			SupportUndo = false;
		}

		public void Execute(string text)
		{
			oText = text;
			base.Execute();
		}

		protected virtual string GetFileName()
		{
			return ExportWidgetToExcel.TempFileName(Document as IDocument);
		}

		public override void ExecutionBody()
		{
			string fileName = GetFileName();
			if (string.IsNullOrEmpty(fileName))
				return;
			if (oText == null)
				ExportWidgetToExcel.Write(Document as IDocument, ExportToExcel.ExportStyle.AllCells, fileName);
			else
				ExportWidgetToExcel.WriteText(oText, fileName);
			if (SupportUI)
				new ExportToExcel().OpenWorkbook(fileName);
		}

		public override object Clone()
		{
			return new ExportQADataToExcelCommand(_document);
		}
	}

	/// <summary>
	/// As ExportQADataToExcelCommand, but asks the user where to save the file first.
	/// </summary>
	[CommandSettings(Key, true, true)]
	public class ExportQADataToExcelWithDialogCommand : ExportQADataToExcelCommand
	{
		public new const string Key = "ExportQADataToExcelWithDialog";

		public ExportQADataToExcelWithDialogCommand(IContext document)
			: base(document)
		{
		}

		public ExportQADataToExcelWithDialogCommand(IContext document, object[] args)
			: base(document, args)
		{
		}

		protected override string GetFileName()
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = "Excel 97-2003 Workbook (*.xls)|*.xls";
				dialog.FileName = Path.GetFileName(base.GetFileName());
				return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
			}
		}

		public override object Clone()
		{
			return new ExportQADataToExcelWithDialogCommand(_document);
		}
	}

	internal static class ExportWidgetToExcel
	{
		internal static string TempFileName(IDocument doc)
		{
			string title = doc == null || string.IsNullOrEmpty(((Document)doc).Title) ? "Widget" : ((Document)doc).Title;
			foreach (char c in Path.GetInvalidFileNameChars())
				title = title.Replace(c, '_');
			return Path.Combine(Path.GetTempPath(), title + ".xls");
		}

		internal static void Write(IDocument doc, ExportToExcel.ExportStyle style, string fileName)
		{
			ExportToExcel export = new ExportToExcel();
			export.CreateWorkBook(style);
			DocumentsCollection docs = new DocumentsCollection((BindableObject)doc);
			docs.Add(doc);
			export.CreateExcelFile(docs, 0);
			export.SaveAndCloseWorkbook(fileName);
		}

		internal static void WriteText(string text, string fileName)
		{
			IWorkbook workbook = Factory.GetWorkbook();
			IWorksheet sheet = workbook.Worksheets[0];
			string[] rows = text.Replace("\r\n", "\n").Split('\n');
			for (int r = 0; r < rows.Length; r++)
			{
				string[] cells = rows[r].Split('\t');
				for (int c = 0; c < cells.Length; c++)
					sheet.Cells[r, c].Value = cells[c];
			}
			workbook.SaveAs(fileName, FileFormat.Excel8);
			workbook.Close();
		}
	}
}
