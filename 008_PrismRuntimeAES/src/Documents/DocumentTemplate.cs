using System;
using System.Reflection;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;

namespace Prism.Runtime.AES.Documents
{
	/// <summary>
	/// The default implementation of <see cref="IDocumentTemplate"/>.
	/// </summary>
	public abstract class DocumentTemplate : IDocumentTemplate
	{
		/// <summary>
		/// Document this template creates
		/// </summary>
		protected Type _type;

		/// <summary>
		/// View types attached to the document.
		/// </summary>
		protected Type[] _viewTypes;

		/// <summary>
		/// Child document types
		/// </summary>
		protected Type[] _documentTypes;

		/// <summary>
		/// Command types
		/// </summary>
		protected Type[] _commandTypes;

		/// <summary>
		/// Commands collection of this template.
		/// </summary>
		protected CommandsCollection _commands;

		/// <summary>
		/// Owner of the document.
		/// </summary>
		private Host.Environment _env;


		/// <summary>
		/// Ctor.
		/// </summary>
		public DocumentTemplate(Host.Environment env)
		{
			try
			{
				_env = env;

				Type type = GetType();
				_commands = new CommandsCollection();

				// Inherited attributes count. Only the first AttachDocument attribute is used, and
				// its type name is resolved in the calling assembly, so _type is null when the
				// name is not found there.
				AttachDocumentAttribute[] at1 = type.GetCustomAttributes(typeof(AttachDocumentAttribute), true) as AttachDocumentAttribute[];

				if (at1.Length > 0)
				{
					_type = Assembly.GetCallingAssembly().GetType(at1[0].Type);
				}

				AttachCommandAttribute[] at2 = type.GetCustomAttributes(typeof(AttachCommandAttribute), true) as AttachCommandAttribute[];

				if (at2.Length > 0)
				{
					ICommand cmd = null;

					// Each AttachCommand attribute makes one command instance. Its constructor
					// must take (env, template) or (env, template, args) to match the argument
					// array passed here.
					for (int i = 0; i < at2.Length; ++i)
					{
						if (at2[i].Args != null)
						{
							cmd = (ICommand)Activator.CreateInstance(_env.PackageManager.FindType(at2[i].Type), new object[] { env, this, at2[i].Args });
							this._commands.Add(cmd);
						}
						else
						{
							cmd = (ICommand)Activator.CreateInstance(_env.PackageManager.FindType(at2[i].Type), new object[] { env, this });
							this._commands.Add(cmd);
						}
					}
				}
			}
			catch (ApplicationException)
			{
				// Only ApplicationException is turned into AESException; other failures, such as a
				// missing constructor, pass through unchanged.
				throw new AESException("Failed to create document template. Make sure that all attributes contain valid type names");
			}
		}

		/// <summary>
		/// Presentation command hander.
		/// </summary>
		/// <param name="source">Command Initiator</param>
		/// <param name="e">Command argument</param>
		public void OnProcessCommand(ICommand source, CommandEventArgs e)
		{
			Console.WriteLine("DocumentTemplate.OnProcessCommand command type: {0}", source.ToString());
		}

		/// <summary>
		/// Creates a new instance of commad.
		/// </summary>
		/// <param name="key">Key</param>
		/// <returns>Instance of Command</returns>
		public virtual ICommand CreateCommand(string key)
		{
			// Commands are kept as prototypes. Each request clones one, so every command stored
			// here must implement ICloneable.
			return (ICommand)((ICloneable)_commands[key]).Clone();
		}

		/// <summary>
		/// Create a new instance of <see cref="IDocument"/> this document
		/// template contains.
		/// </summary>
		/// <returns>The created document instance.</returns>
		public virtual IDocument CreateDocument()
		{
			try
			{
				// actual document is created!
				object[] args = new object[] { _env };
				// The document type must have a public constructor taking the environment. Only
				// exceptions thrown inside that constructor are wrapped.
				object document = Activator.CreateInstance(_type, args);

				return (IDocument)document;
			}
			catch (TargetInvocationException e)
			{
				throw new AESException("Failed to create Document", e);
			}
		}

		/// <summary>
		/// Opens the document
		/// </summary>
		/// <param name="fileName">Filename to load from</param>
		/// <returns>A fully functional document</returns>
		public virtual IDocument OpenDocument(string fileName)
		{
			try
			{
				// actual document is created!
				object[] args = new object[] { _env };
				// fileName is used only in the error message; the document is built exactly as in
				// CreateDocument.
				object document = Activator.CreateInstance(_type, args);

				return (IDocument)document;
			}
			catch (TargetInvocationException e)
			{
				throw new AESException("Failed to open the document " + fileName, e);
			}
		}

		/// <summary>
		/// Get all the view's
		/// </summary>
		public virtual Type[] ViewTypes
		{
			get
			{
				// A copy is returned so callers cannot change the template's arrays. This throws
				// if a subclass left the field null.
				Type[] types = new Type[_viewTypes.Length];

				_viewTypes.CopyTo(types, 0);

				return types;
			}
		}

		/// <summary>
		/// Get all the command types this template's document provides
		/// </summary>
		public virtual Type[] CommandTypes
		{
			get
			{
				Type[] types = new Type[_commandTypes.Length];

				_commandTypes.CopyTo(types, 0);

				return types;
			}
		}

		/// <summary>
		/// Get all the document types this template's document can useof
		/// </summary>
		public virtual Type[] DocumentTypes
		{
			get
			{
				Type[] types = new Type[_documentTypes.Length];

				_documentTypes.CopyTo(types, 0);

				return types;
			}
		}

		/// <summary>
		/// Get all the commands
		/// </summary>
		public virtual CommandsCollection Commands
		{
			get { return _commands; }
		}

		/// <summary>
		/// Get document type.
		/// </summary>
		public virtual Type DocumentType
		{
			get { return _type; }
		}

		/// <summary>
		/// Generate title of the document created by this template
		/// </summary>
		/// <returns>The string representing the title of this document</returns>
		public abstract string GenerateTitle();
	}
}
