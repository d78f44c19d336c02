/*
 * Commands that open a Prism document in another viewer. SwitchToReaderCommand picks a
 * Visualization environment in BeforeExecution. It then serializes the document to a temporary
 * file and reads it back into that environment, so the reader works on its own copy. The Excel
 * command writes the serialized document to a temporary file and passes the path to ExcelSwitch.
 * The Desktop command writes an XML file and starts PrismDesktop.exe from the assembly's folder
 * with that path. None of them is marked as changing the document, and none supports undo.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.Commands
{
	#region Switch To Reader

	[CommandSettings("PrismDocument_SwitchToReader")]
	public class SwitchToReaderCommand : DocCommand
	{
		public const string Key = "PrismDocument_SwitchToReader";

		public SwitchToReaderCommand(IContext document)
			: base(document)
		{
			if (document is Documents.PrismDocument)
			{
				this._isChangingDocument = false;

				this.ShowHourGlass = true;
				this.SupportUI = true;
				this.SupportUndo = false;
			}
			else
			{
				throw Runtime.Base.Exceptions.TypeErrorException.Generate(document.GetType(), typeof(Documents.PrismDocument));
			}
		}
		public Documents.PrismDocument Document
		{
			get { return base.Document as Documents.PrismDocument; }
		}
		/// <summary>
		/// Set in BeforeExecution, then used by ExecutionBody and HandleCommandException. If it is
		/// null, ExecutionBody asserts and returns without doing anything.
		/// </summary>
		Runtime.AES.Host.Environment _hostingEnv = null;

		/// <summary>
		/// Nothing is shown once the source document is disposed. If the document does not handle
		/// the error itself, an HTML message with its title is shown and the environment chosen for
		/// the copy is closed.
		/// </summary>
		protected override void HandleCommandException(Runtime.Base.Exceptions.PrismExceptionWrap exwrap, Exception e)
		{
			if (_document.Disposed)
			{
				return;
			}
			if (!Document.HandleCommandException(this, e))
			{
				System.Text.StringBuilder sb = new StringBuilder();
                sb.Append("An unexpected error occured in while loading <b>");
                sb.Append(this.Document.Title);
                sb.Append(Runtime.Base.Branding.BrandStringFormatter.Convert("</b> in {0} Viewer.", Runtime.Common.Resources.Branding.Brand.Brand_prism));
				sb.Append("<br></br>");

				Runtime.AES.Tools.ExceptionWindow.ShowWindow(exwrap, sb.ToString());
				if (_hostingEnv != null)
				{
					ApplicationInstance.Instance.CloseEnvironment(_hostingEnv);
				}
			}
		}

		/// <summary>
		/// If a Visualization environment already holds a document with the same DID, that
		/// environment is reused and the old copy is removed from its document table. Otherwise a
		/// new Visualization environment is created.
		/// </summary>
		protected override void BeforeExecution(ref bool cancel)
		{
			base.BeforeExecution(ref cancel);
			LanveRel.InformationSharing.Documents.PrismDocument docp = ApplicationInstance.Instance.FindEnvironmentDocumentByID(Document.DID, PrismEnvironmentType.Visualization) as LanveRel.InformationSharing.Documents.PrismDocument;
			if (docp != null)
			{
				_hostingEnv = docp.GetEnvironment();
				_hostingEnv.RDT.RemoveDocument(docp);
			}
			else
			{
				_hostingEnv = ApplicationInstance.Instance.CreateEnvironment(PrismEnvironmentType.Visualization);
			}
		}

		public override void ExecutionBody()
		{
			System.Xml.XmlTextWriter xw = null;
			System.Xml.XmlTextReader xr = null;
			string tempfile = null;
			System.IO.Stream stream = null;
			Core.InformationSharing.Serialization.PrismDocumentReader pdr = null;
			Serialization.PrismDocumentWriter pdw = new Serialization.PrismDocumentWriter(Document, Serialization.DataSourceSerializationType.CollectData);

			if (_hostingEnv == null)
			{
				ErrorReporting.Assert(false, "SwitchToReaderCommand", "ExeBody", "Null Hosting Environment");
				return;
			}

			// Whether or not reading succeeds, the finally block releases the waiting state and
			// closes the writer, reader and stream, then deletes the temporary file.
			try
			{
				_hostingEnv.WaitingHandler.SetWaiting(true, true, false);
				tempfile = TemporaryFilesDocument.Instance.GetTempFileName();
				stream = new System.IO.FileStream(tempfile, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
				// Query results are forced into the output during serialization, and the previous
				// setting is restored once the writer has flushed.
				bool isRes = Document.Settings.IsSavingQueryResult;
				Document.Settings._isSavingQueryResult = true;
				xw = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.Unicode);
				xw.Formatting = System.Xml.Formatting.Indented;
				pdw.Serialize(xw);
				xw.Flush();
				Document.Settings._isSavingQueryResult = isRes;
				// Rewinding lets the reader parse the same stream that was just written. The
				// reader is advanced once before ReadElement.
				stream.Position = 0;
				xr = new System.Xml.XmlTextReader(stream);
				xr.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
				xr.Read();
				// The reader receives the writer's cache, which was filled because the writer was
				// built with CollectData.
				pdr = new Core.InformationSharing.Serialization.PrismDocumentReader(_hostingEnv, pdw.Cache);
				pdr.ReadElement(xr);

			}
			finally
			{
				_hostingEnv.WaitingHandler.ReleaseWaiting();
				if (xw != null) xw.Close();
				if (xr != null) xr.Close();
				if (stream != null) stream.Dispose();
				if (System.IO.File.Exists(tempfile))
				{
					System.IO.File.Delete(tempfile);
				}
			}

			GC.Collect();
			if (pdr != null)
			{
				LanveRel.InformationSharing.Documents.PrismDocument doc1 = pdr.ObjectToRead as LanveRel.InformationSharing.Documents.PrismDocument;
				// The copy is finished only if it is still live and its environment is still open.
				if (doc1 != null && !doc1.Disposed && doc1.GetEnvironment() != null && !doc1.GetEnvironment().Closed)
				{
					if (!string.IsNullOrEmpty(this.Document.FullPath))
					{
						doc1.SetFileName(this.Document.FullPath, false);
					}
					doc1.PrintManager = new LanveRel.InformationSharing.Printing.PrintingManger(doc1);
					doc1.IsDirty = false;
					doc1.IsEmpty = false;
					doc1.GetEnvironment().GetEnvironmentWindow().UpdateTitle(doc1);
					// The loaded command and the activation are retried. The counter starts at 1
					// and is checked before it is incremented: failures at 1, 2 and 3 lead to a
					// retry, and a fourth failure rethrows, so there are at most four attempts.
					int counter = 1;

					while (true)
					{
						try
						{
							doc1.CreateContextCommand("PDoc_LoadedCommand").Execute();
							doc1.Activate();
							doc1.GetEnvironment().Activate();
						}
						catch (System.Exception ex)
						{
							if (counter > 3)
							{
								throw ex;
							}

							counter++;
							continue;
						}

						break;
					}
				}

				(this._hostingEnv.GetEnvironmentWindow() as System.Windows.Forms.Control).Refresh();
			}
		}
		#region ICommand Members

		public override object Clone()
		{
			return new SwitchToReaderCommand(this.Document);
		}

		#endregion

	}

	#endregion

	#region Excel

	[CommandSettings("SwitchPrismDocumentToExcel", true, false)]
	public class SwitchPrismDocumentToExcelCommand : DocCommand
	{
		public SwitchPrismDocumentToExcelCommand(IContext document)
			: base(document)
		{
			_isChangingDocument = false;
			SupportUndo = false;
		}



		/// <summary>
		/// Always false, so the command is never treated as already executed.
		/// </summary>
		public override bool AlreadyExecuted
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The document is serialized without data-source serialization and written between two
		/// "&amp;xml" markers into a UTF-8 temporary file. The path of that file goes to
		/// ExcelSwitch.
		/// </summary>
		public override void ExecutionBody()
		{
			Core.InformationSharing.Common.ExcelSwitch excelSwitch = new Core.InformationSharing.Common.ExcelSwitch();
			//  Retrieve the name of your temporary file
			string strFilePath = System.IO.Path.GetTempFileName();

			System.IO.StreamWriter objStreamWriter = new System.IO.StreamWriter(strFilePath, false, System.Text.Encoding.UTF8);
			objStreamWriter.Write("&xml");

			Serialization.PrismDocumentWriter pdw = new Serialization.PrismDocumentWriter(base.Document as LanveRel.InformationSharing.Documents.PrismDocument, Serialization.DataSourceSerializationType.None);
			string str = pdw.Serialize();


			objStreamWriter.Write(str);
			objStreamWriter.Write("&xml");
			if (objStreamWriter != null)
			{
				objStreamWriter.Flush();
				objStreamWriter.Close();
			}
			excelSwitch.SwitchToExcel(strFilePath);

		}



		public override object Clone()
		{
			return new SwitchPrismDocumentToExcelCommand(this._document);
		}
	}


	[CommandSettings("SwitchWidgetDocumentToExcel", true, false)]
	public class SwitchWidgetDocumentToExcelCommand : DocCommand
	{
		public SwitchWidgetDocumentToExcelCommand(IContext document)
			: base(document)
		{
			SupportUndo = false;
			this._isChangingDocument = false;
			this.Enabled = false;
		}



		public override bool AlreadyExecuted
		{
			get
			{
				return false;
			}
		}

		public override void ExecutionBody()
		{
		}



		public override object Clone()
		{
			return new SwitchWidgetDocumentToExcelCommand(this._document);
		}
	}
	#endregion

	#region Prism Desktop

	[CommandSettings("SwitchPrismDocumentToDesktop", true, true)]
	public class SwitchPrismDocumentToDesktopCommand : DocCommand
	{

		public SwitchPrismDocumentToDesktopCommand(IContext document)
			: base(document)
		{
			_isChangingDocument = false;
			SupportUndo = false;
		}



		public override bool AlreadyExecuted
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The temporary name loses its extension, dot included, and gets "xml" appended. The
		/// document is written to that name, and PrismDesktop.exe from this assembly's folder is
		/// started with the quoted path as its only argument.
		/// </summary>
		public override void ExecutionBody()
		{
			string xfile = System.IO.Path.GetTempFileName();
			xfile = xfile.Remove(xfile.Length - System.IO.Path.GetExtension(xfile).Length, System.IO.Path.GetExtension(xfile).Length) + "xml";

			Serialization.PDocXmlFileWriter pdw = new Serialization.PDocXmlFileWriter(this.Document as Core.InformationSharing.Documents.PrismDocument);
			pdw.Write(xfile);

			System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\PrismDesktop.exe");
			startInfo.Arguments = "\"" + xfile + "\"";
			System.Diagnostics.Process.Start(startInfo);
		}



		public override object Clone()
		{
			return new SwitchPrismDocumentToDesktopCommand(this._document);
		}
	}

	#endregion
}
