/*
 * Expands an assembly and a folder name into one embedded-resource source per matching manifest
 * resource, then writes those sources in order as a group. LoadXml resolves the assembly and lists
 * its resources.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using Prism.Runtime.Base;

namespace Prism.Web
{
	public class EmbeddedFolderSource : SourceGroupSource
	{
		string _name, _assemblyName, _fullname;

		public EmbeddedFolderSource() { }

		public EmbeddedFolderSource(string assembly, string name)
		{
			Assembly = assembly;
			Name = name;
		}

		/// <summary>
		/// Expects at least two tokens, with the assembly first and then the folder name.
		/// </summary>
		public EmbeddedFolderSource(string[] tokens) : this(tokens[0], tokens[1]) { }

		[XmlAttribute]
		public string Name
		{
			set { _name = value; _fullname = null; }
			get { return _name; }
		}

		[XmlAttribute]
		public string Assembly
		{
			set { _assemblyName = value; _fullname = null; }
			get { return _assemblyName; }
		}

		public override void WriteTo(TextWriter writer)
		{
			foreach (var src in Sources)
				src.WriteTo(writer);
		}

		/// <summary>
		/// Reading the group as one stream is unsupported, so OpenRead and ReadToEnd throw and
		/// callers use WriteTo.
		/// </summary>
		protected override Stream OpenReadCore()
		{
			throw new NotSupportedException();
		}

		public override void LoadXml(XElement root)
		{
			base.LoadXml(root);

			// Drops whatever the base built from the child nodes, so only the resources found
			// below are kept.
			Sources.Clear();

			var asm = Assemblies.Get(Assembly);
			if (asm == null)
			{
				Trace.WriteLine("The assembly, '{0}', was not found", Assembly);
				throw new AssemblyNotFoundException(string.Format("The assembly, '{0}', was not found", Assembly));
			}

			// For example, Assembly "A" and Name "/scripts/lib" give the prefix "A.scripts.lib",
			// which is matched case-insensitively. The resource "A.scripts.lib.x.js" then becomes
			// EmbeddedSource("A", "/scripts/lib.x.js").
			var fullprefix = string.Concat(Assembly, '.', Name.TrimStart('/').Replace('/', '.'));
			var path = Name.Replace('.', '/');
			var pathStartIndex = fullprefix.Length;
			foreach (var name in asm.GetManifestResourceNames().Where(s => s.StartsWith(fullprefix, StringComparison.OrdinalIgnoreCase)))
				Sources.Add(new EmbeddedSource(Assembly, path + name.Substring(pathStartIndex)));
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
