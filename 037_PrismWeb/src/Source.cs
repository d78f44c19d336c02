/*
 * Base for every content source. Subclasses supply a raw stream through OpenReadCore or override
 * WriteTo, and this class adds minification and error reporting. OpenRead and ReadToEnd return a
 * stream or text that may be minified, while WriteTo streams straight into a writer. Create is the
 * factory that maps an XML node to the right subclass and loads it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Web
{
	public abstract class Source : XmlAble
	{
		MinificationUsage _minify;

		[XmlAttribute]
		public virtual MinificationUsage Minify
		{
			get { return _minify; }
			set { SetMinify(value); }
		}

        public virtual string ReadToEnd()
        {
            // The result is empty only when an override of OpenRead yields null, as
            // ConditionalSource can.
            string value = null;
			using (var stream = OpenRead())
			{
				if (stream == null)
					return string.Empty;
				using (var reader = new StreamReader(stream))
					value = reader.ReadToEnd();
			}

            return value;
        }

		/// <summary>
		/// A null from OpenReadCore is traced and raised as a plain Exception that names the source
		/// through ToString.
		/// </summary>
		public virtual Stream OpenRead()
		{
			Stream value = OpenReadCore();
			if (value == null)
			{
                Trace.WriteLine(string.Format("Failed to load source: {0}", ToString()));
				throw new Exception(string.Format("Failed to load source: {0}", ToString()));
			}
				

			// Minifies when Minify is All, or when it is Release outside debug builds, and the
			// result wraps the raw stream.
			if (value != null && ((Minify == MinificationUsage.All) || (Minify == MinificationUsage.Release && !CommonConstants.IsDebug)))
				value = new Minifier().StreamedMinify(value);
			
			return value;
		}

		public virtual void WriteTo(TextWriter writer)
		{
			// Reads OpenReadCore directly rather than OpenRead, so minification happens here into
			// the writer, and the stream is disposed at the end.
			using (var stream = OpenReadCore())
			{
                if (stream == null)
				{
					Trace.WriteLine(string.Format("Failed to load source: {0}", ToString()));
					throw new Exception(string.Format("Failed to load source: {0}", ToString()));
				}

				if (Minify == MinificationUsage.All || (Minify == MinificationUsage.Release && !CommonConstants.IsDebug))
					new Minifier().Minify(stream, writer);
				else
				{
					var count = 0;
					var buffer = new char[4096];
					using (var reader = new StreamReader(stream))
					{
						// Copies in 4096-character blocks until ReadBlock returns 0.
						while ((count = reader.ReadBlock(buffer, 0, 4096)) > 0)
							writer.Write(buffer, 0, count);
					}
				}
			}
		}

		protected virtual Stream OpenReadCore()
		{
			throw new NotSupportedException();
		}

		protected virtual void SetMinify(MinificationUsage minify)
		{
			_minify = minify;
		}

		public static Source Create(XNode lmnt)
		{
			var value = (Source)null;

			if (lmnt is XElement)
			{
				var asm = typeof(Source).Assembly;
				var e = (XElement)lmnt;
				string typename = null;

				string asmname = null;
				bool asmsource = false;
				// Assembly and Type must both be non-empty to load from another assembly; with
				// Assembly alone, the element-name rules below apply.
				if (!string.IsNullOrEmpty(asmname = e.GetAttString("Assembly")))
				{
					typename = e.GetAttString("Type");
					if (!string.IsNullOrEmpty(typename))
					{
						asmsource = true;
						asm = Assemblies.Get(asmname);
					}
				}

				if (!asmsource)
				{
					// For example, a script element maps to ScriptMarkupSource and a link element
					// of type text/css maps to StyleMarkupSource. A FileSource element is looked
					// up as this assembly's short name plus ".FileSource".
					if (e.Name.LocalName.Equals("script", StringComparison.OrdinalIgnoreCase))
						typename = typeof(ScriptMarkupSource).ToString();
					else if (e.Name.LocalName.Equals("link", StringComparison.OrdinalIgnoreCase) && e.Attribute("type") is XAttribute xat && xat.Value.Equals("text/css", StringComparison.OrdinalIgnoreCase))
						typename = typeof(StyleMarkupSource).ToString();
					else 
						typename = string.Concat(Assemblies.GetShortName(typeof(Source).Assembly), '.', e.Name.LocalName);
				}

				var type = asm.GetType(typename);
				if (type == null)
				{
					if (asmsource)
						throw new SourceNotFoundException(string.Format("Failed to locate type: {0} in assembly: {1}", typename, asm));
					// An element name that does not resolve, such as div, falls back to
					// MarkupSource, but an explicit Assembly and Type that cannot be found throws
					// instead.
					type = typeof(MarkupSource);
				}

				try
				{
					// The resolved type requires a parameterless constructor.
					value = (Source) Activator.CreateInstance(type);
					value.LoadXml(e);
				}
				catch (Exception exc)
				{
					// The exception that is thrown when an exception is encountered during the Source instantiation process.
					// This exception captures the concrete type string used, but the inner exception is expected to capture
					// additional details, ie. the path of the xml that is the source of the instantiation failure.
					throw new SourceCreationFailedException(string.Format("The creation of ,'{0}', was failed.", typename), exc);
				}
			}
			else
			{
				// Text, CDATA and other non-element nodes are wrapped as markup.
				value = new MarkupSource(lmnt);
			}

			return value;
		}

	}
}
