/*
 * Builds client script output from XML manifests and writes it out as text. Reload reads the
 * manifest's Source as XML and passes it to Load, so Reload has to run before WriteTo can produce
 * anything. Load registers the manifest under its lowercased type in a shared bucket and collects
 * Extends and Using names. It then turns each child element into a Source, or into an imported
 * manifest created by TryCreate. An Apps root instead yields nested manifests, and each of them is
 * reloaded against the same bucket. WriteTo, reached through Get, checks restrictions and then
 * writes the extended resources and every Source, optionally wrapped in an assembler.define call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Web
{
	public class ClientApplicationManifest
	{
		/// <summary>
		/// Set from the Override attribute. It lets this manifest take a bucket entry whose type is
		/// already registered, and it stops Reload from merging this manifest's sources into that
		/// entry.
		/// </summary>
		private bool _override;

		private Sources _sources;

		private string _type;

		private Source _source;

		private List<ClientApplicationManifest> _imports;

		/// <summary>
		/// Stays null unless the Restrictions attribute is non-empty; in that case WriteTo skips
		/// verification and Restrictions returns null.
		/// </summary>
		private IList<IAppRestriction> _restrictions;

		/// <summary>
		/// Filled only when the root is Apps; Reload replaces it with an empty list before each
		/// load.
		/// </summary>
		private List<ClientApplicationManifest> _nestedManifests;

		private List<string> _extends;

		private List<string> _using;

		private readonly object SyncRoot = new object();

		private bool _isCachable = true;

		public List<ClientApplicationManifest> Imports
		{
			get
			{
				if (this._imports == null)
				{
					this._imports = new List<ClientApplicationManifest>();
				}
				return this._imports;
			}
		}

		public List<string> Using
		{
			get
			{
				if (this._using == null)
				{
					this._using = new List<string>();
				}
				return this._using;
			}
		}

		public List<string> Extends
		{
			get
			{
				if (this._extends == null)
				{
					this._extends = new List<string>();
				}
				return this._extends;
			}
		}

		public IEnumerable<IAppRestriction> Restrictions => this._restrictions;

		public string Type
		{
			get
			{
				return this._type;
			}
			set
			{
				this._type = value;
			}
		}

		public bool Override
		{
			get
			{
				return this._override;
			}
			set
			{
				this._override = value;
			}
		}

		public bool IsAssembly { get; set; }

		public bool IsCachable
		{
			get
			{
				return this._isCachable;
			}
			set
			{
				this._isCachable = value;
			}
		}

		public Sources Sources => this._sources;

		/// <summary>
		/// Leaves _source and _sources unset. Reload then reads no stream but still gives the
		/// instance an empty Sources.
		/// </summary>
		protected ClientApplicationManifest()
		{
		}

		public ClientApplicationManifest(Source source)
		{
			this._source = source;
			this._sources = new Sources();
		}

		/// <summary>
		/// Calls every restriction's Verify before anything is written to writer.
		/// </summary>
		internal void WriteTo(TextWriter writer, bool applyRestriction)
		{
			PrismNullArgumentException.VerifyNotNull(writer, "writer");
			if (applyRestriction && this._restrictions != null)
			{
				for (int i = 0; i < this._restrictions.Count; i++)
				{
					this._restrictions[i].Verify(this);
				}
			}
			if (IsAssembly)
			{
				// For Type "app" with Using ["a.js"], this writes assembler.define("app",[{
				// name:"a.js", src: "/" + VersionHash + "/scripts/a.js" }],function(){ followed by
				// the body and a closing });.
				writer.Write("assembler.define(");
				writer.Write('"');
				writer.Write(Type);
				writer.Write("\",[");
				if (this._using != null)
				{
					for (int j = 0; j < this._using.Count; j++)
					{
						writer.Write(string.Format("{{ name:\"{0}\", src: \"{1}\" }}", this._using[j], "/" + CommonConstants.VersionHash + "/scripts/" + this._using[j]));
						// Writes a comma only between entries, so two names get one comma and
						// there is no trailing comma.
						if (j < this._using.Count - 1)
						{
							writer.Write(',');
						}
					}
				}
				writer.Write("],");
				writer.Write("function(){");
			}
			// Extended resources are written before this manifest's own sources.
			if (this._extends != null)
			{
				foreach (string item in this._extends)
				{
					ClientApplication.WriteResource(writer, item);
				}
			}
			foreach (Source source in this.Sources)
			{
				source.WriteTo(writer);
			}
			if (IsAssembly)
			{
				writer.Write("});");
			}
			writer.Flush();
		}

		/// <summary>
		/// Returns the whole output as one string, with restrictions enforced.
		/// </summary>
		public string Get()
		{
			StringBuilder stringBuilder = new StringBuilder();
			using (StringWriter writer = new StringWriter(stringBuilder))
			{
				WriteTo(writer, applyRestriction: true);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Under SyncRoot, rebuilds Sources, the nested manifests and the imports from scratch,
		/// then parses the backing source again.
		/// </summary>
		protected internal virtual void Reload(IDictionary<string, ClientApplicationManifest> bucket)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(SyncRoot, ref lockTaken);
				this._sources = new Sources();
				this._nestedManifests = new List<ClientApplicationManifest>();
				this._imports = new List<ClientApplicationManifest>();
				if (this._source != null)
				{
					using (Stream stream = this._source.OpenRead())
					{
						Load(XElement.Load(stream, LoadOptions.PreserveWhitespace), bucket);
					}
				}
				// If another manifest already owns this type in bucket and this one is not
				// Override, this manifest's sources are appended to that owner. For example, when
				// two manifests share the type "main" and the second lacks Override, the second
				// one's sources are added to the first.
				if (Type != null && bucket.TryGetValue(Type, out ClientApplicationManifest value) && !Override && value != this)
				{
					value.Sources.AddRange(this.Sources);
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(SyncRoot);
				}
			}
		}

		/// <summary>
		/// Maps one element to a manifest. CustomApp creates the handler type and loads it
		/// directly. Any other element becomes a plain manifest over an embedded, file or inline
		/// source, or null when it names no source and has no content.
		/// </summary>
		private static ClientApplicationManifest TryCreate(XElement root, IDictionary<string, ClientApplicationManifest> bucket)
		{
			ClientApplicationManifest clientApplicationManifest = null;
			try
			{
				if (root.Name.LocalName.Equals("CustomApp", StringComparison.OrdinalIgnoreCase))
				{
					string[] array = null;
					string attString = root.GetAttString("Handler");
					// Handler must split into exactly two parts, assembly name then type name:
					// "A;B.C" passes, while "A" or "A;B;C" throws.
					if (string.IsNullOrEmpty(attString) || (array = attString.Split(';')).Length != 2)
					{
						throw new ManifestNotFoundException("Handler attribute is invalid for " + root.ToString());
					}
					Assembly assembly = Assemblies.Get(array[0]);
					if (assembly == null)
					{
						throw new ManifestNotFoundException(string.Format("The assembly, {0} was not found", array[0]));
					}
					Type type = assembly.GetType(array[1]);
					if (type == null)
					{
						throw new ManifestNotFoundException(string.Format("The type, {0} was not found", array[1]));
					}
					clientApplicationManifest = (ClientApplicationManifest)Activator.CreateInstance(type);
					clientApplicationManifest.Load(root, bucket);
				}
				else
				{
					Source source = null;
					string text = null;
					// EmbeddedSource takes precedence over FileSource, which takes precedence over
					// the element's own content; the element is copied into a new XElement before
					// being used as the source.
					text = root.GetAttString("EmbeddedSource", null);
					if (text != null)
					{
						source = new EmbeddedSource(text.Split(';'));
					}
					else if ((text = root.GetAttString("FileSource", null)) != null)
					{
						source = new FileSource(text);
					}
					else if (!root.IsEmpty)
					{
						source = new XElementSource(new XElement(root));
					}
					if (source == null)
					{
						return null;
					}
					clientApplicationManifest = new ClientApplicationManifest(source);
				}
			}
			finally
			{
				// Runs even if creation throws partway, giving an already-created instance a Type
				// from the attribute when Load set none. This fallback value is not lowercased.
				if (clientApplicationManifest != null && string.IsNullOrEmpty(clientApplicationManifest._type))
				{
					clientApplicationManifest._type = root.GetAttString("Type", string.Empty);
				}
			}
			return clientApplicationManifest;
		}

		protected virtual void Load(XElement root, IDictionary<string, ClientApplicationManifest> bucket)
		{
			if (root == null)
			{
				return;
			}
			this._override = root.GetAttBool("Override", false);
			// Type is stored lowercased, and an existing type is kept when the attribute is
			// absent.
			this._type = root.GetAttString("Type", this._type ?? string.Empty).ToLower();
			this._isCachable = root.GetAttBool("IsCachable", true);
			IsAssembly = root.GetAttBool("IsAssembly", false);
			string attString = root.GetAttString("Restrictions");
			if (!string.IsNullOrEmpty(attString))
			{
				this._restrictions = ClientApplication.TryGetRestrictions(attString.Split(';'));
			}
			if (!string.IsNullOrEmpty(this._type))
			{
				// A later manifest with the same type replaces the earlier entry in the bucket only
				// when it sets Override.
				if (this._override || !bucket.ContainsKey(this._type))
				{
					bucket[this._type] = this;
				}
			}
			if (root.Name.LocalName.Equals("App", StringComparison.OrdinalIgnoreCase))
			{
				// Extends names come from the Value attributes of child elements and from an
				// Extends attribute, child elements first.
				XElement xElement = root.Element("Extends");
				if (xElement != null)
				{
					foreach (XElement item in xElement.Elements())
					{
						Extends.Add(item.GetAttString("Value"));
					}
				}
				XAttribute xAttribute = root.Attribute("Extends");
				if (xAttribute != null)
				{
					Extends.Add(xAttribute.Value);
				}
				foreach (XElement item2 in root.Elements("Using"))
				{
					Using.Add(item2.GetAttString("Name"));
				}
				// Every remaining child is processed in document order: import elements become
				// imported manifests, and any other element becomes a Source.
				foreach (XElement item3 in root.Elements().Where((XElement e) => !e.Name.LocalName.Equals("extends", StringComparison.OrdinalIgnoreCase) && !e.Name.LocalName.Equals("Using")))
				{
					if (item3.Name.LocalName.Equals("import", StringComparison.OrdinalIgnoreCase))
					{
						ClientApplicationManifest clientApplicationManifest = TryCreate(item3, bucket);
						if (clientApplicationManifest != null)
						{
							// An import is reloaded against a fresh dictionary rather than bucket;
							// its sources are then copied into this manifest.
							clientApplicationManifest.Reload(new Dictionary<string, ClientApplicationManifest>());
							Imports.Add(clientApplicationManifest);
							this._sources.AddRange(clientApplicationManifest.Sources);
						}
					}
					else
					{
						this._sources.Add(Source.Create(item3));
					}
				}
			}
			else
			{
				// A root other than App or Apps contributes only its attributes and the bucket
				// registration above.
				if (!root.Name.LocalName.Equals("Apps", StringComparison.OrdinalIgnoreCase))
				{
					return;
				}
				foreach (XElement item4 in root.Elements())
				{
					ClientApplicationManifest clientApplicationManifest2 = TryCreate(item4, bucket);
					if (clientApplicationManifest2 != null)
					{
						this._nestedManifests.Add(clientApplicationManifest2);
						// Nested manifests share bucket, so types declared across an Apps list
						// merge or override each other.
						clientApplicationManifest2.Reload(bucket);
					}
				}
			}
		}
	}
}
