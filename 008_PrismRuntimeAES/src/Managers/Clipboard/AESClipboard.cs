/*
 * Application-wide clipboard document that runs the Cut, Copy and Paste commands. Copied data is
 * kept as compressed XML in ResourcesService under a data key and a type-name key. When a command
 * finishes, OnCommandExecutionFinished routes it to a handler. An IXmlAble instance given directly
 * is stored as its own XML. Otherwise the active ICopyPasteConsumer supplies the object, and a
 * writer registered for that object's type serializes it. Pasting reverses this, either rebuilding
 * an IXmlAble or using a registered reader and handing the result to the consumer. Command enabled
 * states follow the current consumer and the stored data type.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base;
using System.Windows;
using System.Windows.Forms;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Base.Online;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Xml.Linq;
using Application = System.Windows.Forms.Application;
using System.IO;

namespace Prism.Runtime.AES.Managers.Clipboard
{
    [AttachCommand(typeof(CutCommand))]
    [AttachCommand(typeof(CopyCommand))]
    [AttachCommand(typeof(PasteCommand))]
    [ApplicationDocumentInit("AES.Clipboard", "AES.Clipboard")]
	public class AESClipboard : ApplicationDocument
	{
		private const string objectTypeKey = "clipboardObjectType";

		private const string objectKey = "clipboardObject";

		private const string Key = "AES.Clipboard";

		private ICopyPasteConsumer _copyPasteConsumer;

		/// <summary>
		/// Maps a copied-data type name to the consumer type registered for it; UpdatePasteCommand
		/// enables Paste only for that exact consumer type.
		/// </summary>
		private Dictionary<string, Type> _dataToConsumer;

		/// <summary>
		/// Readers and writers are keyed by the data type name from AttachCopyDataObject, the same
		/// string HandleCopyCommand compares against obj.GetType().ToString().
		/// </summary>
		private Dictionary<string, IReader> _readers;

		private Dictionary<string, IWriter> _writers;

		private WinClipboardListener _winClipboard;

	    /// <summary>
	    /// Cached copy of the stored type name; Clear and HandleCopyCommand reset it so DataType
	    /// rereads it after a change.
	    /// </summary>
	    private string _cachedDataType;

        internal AESClipboard(ApplicationInstance app) : base(app)
        {
            this._readers = new Dictionary<string, IReader>();
            this._writers = new Dictionary<string, IWriter>();
            this._dataToConsumer = new Dictionary<string, Type>();
			// All three commands start disabled; UpdateCopyPasteContext enables them once a
			// consumer allows it.
			this.Commands["Cut"].Enabled = false;
			this.Commands["Copy"].Enabled = false;
			this.Commands["Paste"].Enabled = false;
            Enabled = true;
        }

        /// <summary>
        /// When false, UpdateCopyCommand and UpdatePasteCommand return early and leave command
        /// states as they are.
        /// </summary>
        public bool Enabled { get; set; }

		public ICopyPasteConsumer CopyPasteConsumer
		{
			get
			{
				return this._copyPasteConsumer;
			}
			internal set
			{
				this._copyPasteConsumer = value;
			}
		}

		public static AESClipboard Instance
		{
			get
			{
				return ApplicationInstance.Instance.Clipboard;
			}
		}

		public string DataType
		{
			get
			{
			    // Returns null unless both keys are present, even if a cached value remains.
			    if (!HasData)
			    {
			        return null;
			    }
			    if (this._cachedDataType == null)
			    {
			        this._cachedDataType = ResourcesService.ReadText("clipboardObjectType");
			    }
			    return _cachedDataType;
			}
		}

		public bool HasData
		{
			get
			{
				// Both the type name and the data must be stored; either one alone counts as
				// empty.
				return ResourcesService.Contains("clipboardObjectType") && ResourcesService.Contains("clipboardObject");
			}
		}

		public bool Copy()
		{
			if (!this.Commands["Copy"].Enabled)
			{
				return false;
			}
			this.CreateCommand("Copy").Execute();
			return true;
		}

		/// <summary>
		/// Bypasses the Copy command's enabled state; a set CopiedInstance makes HandleCopyCommand
		/// store this object instead of asking the consumer.
		/// </summary>
		public bool Copy(IXmlAble data)
		{
			if (data == null)
			{
				return false;
			}
			CopyCommand copyCommand = (CopyCommand)this.CreateCommand("Copy");
			copyCommand.CopiedInstance = data;
			copyCommand.Execute();
			return true;
		}

		public bool Paste()
		{
			if (!this.Commands["Paste"].Enabled)
			{
				return false;
			}
			this.CreateCommand("Paste").Execute();
			return true;
		}

		public bool Peek<TXmlAble>(out TXmlAble pastedInstance) where TXmlAble : IXmlAble
		{
			pastedInstance = default(TXmlAble);
			IXmlAble nonGenericInstance;
			// Fails when nothing is pasted or the pasted object is not of the requested type.
			if (!Peek(out nonGenericInstance) || !(nonGenericInstance is TXmlAble))
			{
				return false;
			}
			pastedInstance = (TXmlAble)nonGenericInstance;
			return pastedInstance != null;
		}

		public bool Peek(out IXmlAble pastedInstance)
		{
			// Runs a Paste command without checking whether it is enabled. In this class
			// PastedInstance is set only on the IXmlAble path of HandlePasteCommand, so
			// consumer-based data gives false here.
			PasteCommand pasteCommand = (PasteCommand)this.CreateCommand("Paste");
			pasteCommand.Execute();
			pastedInstance = pasteCommand.PastedInstance;
			return pastedInstance != null;
		}

		public bool CopyPaste()
		{
			// The paste is attempted only if the copy ran, because && short-circuits.
			return Copy() && Paste();
		}

		public void Clear()
		{
		    _cachedDataType = null;
			ResourcesService.Remove("clipboardObjectType");
			ResourcesService.Remove("clipboardObject");
			this.UpdatePasteCommand();
		}

		public void UpdateCopyPasteContext(ICopyPasteConsumer icp)
		{
			this._copyPasteConsumer = icp;
			this.UpdateCopyCommand();
			this.UpdatePasteCommand();
		}

		private void HandleCopyCommand(CopyCommand copyCommand)
		{
            _cachedDataType = null;

            // Direct path: the instance is stored as compressed XML with its assembly-qualified
            // type name, so Type.GetType can resolve it on paste.
            if (copyCommand.CopiedInstance != null)
            {
                try
                {
                    ResourcesService.WriteDocumentCompressed("clipboardObject", new XDocument(copyCommand.CopiedInstance.GetXml()));
                    ResourcesService.WriteText("clipboardObjectType", copyCommand.CopiedInstance.GetType().AssemblyQualifiedName);
                }
                catch (Exception x_e)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(x_e, true, "AESClipboard.Copy"));
                }
                this.UpdatePasteCommand();
                return;
            }

		    // Consumer path: it needs a consumer, a non-null object and a writer registered for
		    // that object's type name; otherwise nothing is stored and the previous data stays.
		    if (this.CopyPasteConsumer == null)
			{
				return;
			}
			object obj = this.CopyPasteConsumer.Copy();
			if (obj == null)
			{
				return;
			}
			if (!this._writers.ContainsKey(obj.GetType().ToString()))
			{
				return;
			}
			// Clears the system clipboard before the stored copy is replaced.
			System.Windows.Clipboard.Clear();
			try
			{
				IWriter writer = this._writers[obj.GetType().ToString()];
				writer.Write(obj, ResourcesService.BeginWriteCompressedXml("clipboardObject"));
				// The type name is stored without the assembly, which is the key form used for
				// _readers.
				ResourcesService.WriteText("clipboardObjectType", obj.GetType().ToString());
			}
			catch (Exception x_e)
			{
			    ErrorReporting.ReportException(new PrismExceptionWrap(x_e, true, "AESClipboard.Copy"));
			}
			finally
			{
				// EndXml runs even when the writer throws, closing the stream opened by
				// BeginWriteCompressedXml.
				ResourcesService.EndXml("clipboardObject");
				this.UpdatePasteCommand();
			}
		}

		private void HandlePasteCommand(PasteCommand pasteCommand)
		{
			if (this.DataType == null)
			{
				return;
			}
			// Type.GetType returns null for the consumer-path type names that are not
			// assembly-qualified, and IsAssignableFrom(null) is false, so that data falls through
			// to the reader path below.
			if (typeof(IXmlAble).IsAssignableFrom(Type.GetType(this.DataType)))
			{
				try
				{
					XDocument xmlDoc = ResourcesService.ReadDocumentCompressed("clipboardObject");
				    IXmlAble copiedInstance = XmlAble.Create(xmlDoc.Elements().First(), true);
				    pasteCommand.PastedInstance = copiedInstance;
				}
				catch (Exception x_e)
				{
				    ErrorReporting.ReportException(new PrismExceptionWrap(x_e, true, "AESClipboard.Paste"));
				}
				// The IXmlAble path only fills PastedInstance and never calls the consumer's
				// Paste.
				return;
			}
			if (this.CopyPasteConsumer == null)
			{
				return;
			}
			if (!this._readers.ContainsKey(this.DataType))
			{
				return;
			}
			try
			{
				IReader reader = this._readers[this.DataType];
				// The reader gets the consumer's environment as its single extra argument; a null
				// result is silently ignored.
				object obj = reader.CreateObject(ResourcesService.BeginReadCompressedXml("clipboardObject"), new object[]
				{
					this.CopyPasteConsumer.GetEnvironment()
				});
				if (obj != null)
				{
					this.CopyPasteConsumer.Paste(obj);
				}
			}
			catch (Exception x_e)
			{
			    ErrorReporting.ReportException(new PrismExceptionWrap(x_e, true, "AESClipboard.Paste"));
			}
			finally
			{
				ResourcesService.EndXml("clipboardObject");
			}
		}

		private void HandleCutCommand()
		{
			// A fresh Copy command has no CopiedInstance, so the copy always takes the consumer
			// path. CutCopyData then runs after the copy attempt whether or not anything was
			// written.
			HandleCopyCommand((CopyCommand)this.CreateCommand("Copy"));
			if (this.CopyPasteConsumer == null)
			{
				return;
			}
			this.CopyPasteConsumer.CutCopyData();
		}

		public override void Dispose()
		{
			if (Disposed)
			{
				return;
			}
			// Clear removes the stored data from ResourcesService, so nothing remains after the
			// clipboard is disposed.
			this.Clear();
			if (this._winClipboard != null)
			{
				this._winClipboard.Dispose();
				this._winClipboard = null;
			}
		}

		public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
		{
			base.OnCommandExecutionFinished(source, e);
			// Checks run in the order Cut, Copy, Paste, and the first matching type wins.
			if (source is CutCommand)
			{
				this.HandleCutCommand();
				return;
			}

			if (source is CopyCommand)
			{
				this.HandleCopyCommand((CopyCommand)source);
				return;
			}
			if (source is PasteCommand)
			{
				this.HandlePasteCommand((PasteCommand)source);
			}
		}

		private void UpdateCopyCommand()
		{
            if (!Enabled)
            {
                return;
            }

			ICommand command = this.Commands["Copy"];
			ICommand command2 = this.Commands["Cut"];
			// Cut and Copy are enabled together only when a consumer exists and allows copying;
			// each command's Enabled is written only when it changes.
			if (this.CopyPasteConsumer == null || !this.CopyPasteConsumer.AllowCopy)
			{
				if (command2.Enabled)
				{
					this.Commands["Cut"].Enabled = false;
				}
				if (command.Enabled)
				{
					this.Commands["Copy"].Enabled = false;
				}
				return;
			}
			if (!command2.Enabled)
			{
				this.Commands["Cut"].Enabled = true;
			}
			if (!command.Enabled)
			{
				this.Commands["Copy"].Enabled = true;
			}
		}

		private void UpdatePasteCommand()
		{
            if (!Enabled)
            {
                return;
            }

		    string dataType = this.DataType;
			ICommand command = this.Commands["Paste"];
			// Paste is enabled only if data is stored, its type was registered, the registered
			// consumer type equals the current consumer's exact runtime type, and that consumer
			// allows pasting.
			if (dataType == null || this.CopyPasteConsumer == null || !this._dataToConsumer.ContainsKey(dataType) || this._dataToConsumer[dataType] != this.CopyPasteConsumer.GetType() || !this.CopyPasteConsumer.AllowPaste)
			{
				if (command.Enabled)
				{
					command.Enabled = false;
				}
				return;
			}
			if (!command.Enabled)
			{
				command.Enabled = true;
			}
		}

		internal void TryRegisterConsumerType(Type type)
		{
			// Types that are not ICopyPasteConsumer are ignored. A consumer type missing any of
			// the three attributes throws.
			if (!typeof(ICopyPasteConsumer).IsAssignableFrom(type))
			{
				return;
			}
			AttachCopyDataObjectAttribute attachCopyDataObjectAttribute = (AttachCopyDataObjectAttribute)Attribute.GetCustomAttribute(type, typeof(AttachCopyDataObjectAttribute), true);
			if (attachCopyDataObjectAttribute == null)
			{
				throw AttributeNotFoundException.Generate("AttachCopyDataObject");
			}
			AttachCopyDataReaderAttribute attachCopyDataReaderAttribute = (AttachCopyDataReaderAttribute)Attribute.GetCustomAttribute(type, typeof(AttachCopyDataReaderAttribute), true);
			if (attachCopyDataReaderAttribute == null)
			{
				throw AttributeNotFoundException.Generate("AttachCopyDataReader");
			}
			AttachCopyDataWriterAttribute attachCopyDataWriterAttribute = (AttachCopyDataWriterAttribute)Attribute.GetCustomAttribute(type, typeof(AttachCopyDataWriterAttribute), true);
			if (attachCopyDataWriterAttribute == null)
			{
				throw AttributeNotFoundException.Generate("AttachCopyDataWriter");
			}
			// Reader and writer types are created by name from the consumer's own assembly.
			IReader reader = (IReader)type.Assembly.CreateInstance(attachCopyDataReaderAttribute.Type);
			this._readers[attachCopyDataObjectAttribute.Type] = reader;
			IWriter writer = (IWriter)type.Assembly.CreateInstance(attachCopyDataWriterAttribute.Type);
			this._writers[attachCopyDataObjectAttribute.Type] = writer;
			// Add throws on a data type that is already registered, after the reader and writer
			// entries above have already been overwritten.
			this._dataToConsumer.Add(attachCopyDataObjectAttribute.Type, type);
		}

		private void HandleWindowsClipboardChanged(object sender, EventArgs e)
		{
			// A system clipboard change drops the stored copy, and Clear then re-evaluates Paste.
			this.Clear();
		}
	}
}
