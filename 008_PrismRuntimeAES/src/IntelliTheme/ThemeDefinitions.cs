using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using KeyNotFoundException = Prism.Runtime.Base.Exceptions.KeyNotFoundException;

namespace Prism.Runtime.AES.IntelliTheme
{
	/// <summary>
	/// Represents a whole IntelliTheme definitions file with a set of <see cref="ThemeDefBase"/> structures.
	/// </summary>
	public class ThemeDefinitions
	{
        /// <summary>
        /// XmlIntelliTheme Schema for a Theme.
        /// </summary>
        internal const String _XmlRoot = @"ThemeDefinitions";

		/// <summary>
		/// Quick name based definition access.
		/// </summary>
		private Hashtable _table;
		/// <summary>
		/// Quick index based access.
		/// </summary>
		private ArrayList _list;

		/// <summary>
		/// Creates a new ThemeDefinitions structure.
		/// </summary>
		public ThemeDefinitions()
		{
			this._table = new Hashtable();
			this._list = new ArrayList();
		}

		/// <summary>
		/// Opens and reads an IntelliTheme file positioned at the ThemeDefinition tag.
		/// </summary>
		/// <param name="theme">Parent theme.</param>
		/// <param name="reader">XmlTextReader object to parse the theme definitions from.</param>
		public ThemeDefinitions(Theme theme, XmlTextReader reader)
			: this()
		{
			if (theme == null) throw Exceptions.NullReference("theme");
			if (reader == null) throw Exceptions.NullReference("reader");
			if (!reader.Name.Equals(_XmlRoot)) throw DeserializationException.Generate(reader.Name, _XmlRoot);

			reader.Read();

			// Reads child definitions until the matching ThemeDefinitions end tag; each definition
			// constructor has to move the reader past its own element, or this loop never ends.
			while (!reader.Name.Equals(_XmlRoot) || reader.NodeType != XmlNodeType.EndElement) // until ThemeDefinition end tag
			{
				ThemeDefBase def = null;
				if (reader.Name.Equals("FontDef"))
				{
					def = new ThemeFontDef(theme, reader);
				}
				else if (reader.Name.Equals(ThemeBorderDef._XmlRoot))
				{
					def = new ThemeBorderDef(theme, reader);
				}
				else if (reader.Name.Equals(ThemeColorDef._XmlRoot))
				{
					def = new ThemeColorDef(theme, reader); //generic body color def
				}
				else if (reader.Name.Equals("CustomDef"))
				{
					//Custom .NET Definition
					def = CustomThemeDefinition.CreateDefinition(theme, reader);
				}
				else
				{
					// An unknown element stops loading the whole file instead of being skipped.
					throw new DeserializationException(reader.Name + " is not a valid Theme Definition");
				}


				// Goes through the name indexer, so a repeated name in the file replaces the
				// earlier definition at its original position instead of throwing.
				this[def.Name] = def;
			}

			reader.Read(); // proceed to next element
		}

		/// <summary>
		/// Removes all definitions from this list.
		/// </summary>
		public void Clear()
		{
			this._list.Clear();
			this._table.Clear();
		}

		/// <summary>
		/// <para>Adds the specified definition to the list of definitions.</para>
		/// <para>The name of the definition is used as the key to access the definition. All names must be unique.</para>
		/// </summary>
		/// <param name="definition">Definition to add.</param>
		public void Add(ThemeDefBase definition)
		{
			// Names are compared with the default Hashtable comparer, which is case-sensitive.
			if (definition == null) throw Exceptions.NullReference("param");
			if (this._table.ContainsKey(definition.Name))
				throw KeyAlreadyExistsException.Generate(definition.Name);
			// The list keeps insertion order for index access and serialization, and the table
			// gives lookup by name; both must always change together.
			this._list.Add(definition);
			this._table.Add(definition.Name, definition);
		}

		/// <summary>
		/// Adds a set of definitions to this list. You <u>cannot</u> add another <see cref="ThemeDefinitions"/>
		/// to this list.
		/// </summary>
		/// <param name="definitions">The definitions to add.</param>
		public void Add(ThemeDefinitions definitions)
		{
			if (definitions == null) throw Exceptions.NullReference("definitions");
			for (int i = 0; i < definitions.Count; i++)
				this.Add(definitions[i]);
		}

		/// <summary>
		/// Removes the specified <see cref="ThemeDefBase"/> from this list.
		/// </summary>
		/// <param name="definition">Definition to remove.</param>
		public void Remove(ThemeDefBase definition)
		{
			if (definition == null) throw Exceptions.NullReference("definition");
			if (!this._table.ContainsKey(definition.Name))
				throw KeyNotFoundException.Generate(definition.Name);

			// Uses the stored instance with this name, so removal works even when the argument is
			// a different object with the same name.
			definition = this[definition.Name];
			this._list.Remove(definition);
			this._table.Remove(definition.Name);
		}

		/// <summary>
		/// Removes the definition with the specified name from this list.
		/// </summary>
		/// <param name="name">Name of definition to remove.</param>
		public void Remove(String name)
		{
			if (name == null) throw Exceptions.NullReference("name");
			if (!this._table.ContainsKey(name))
				throw KeyNotFoundException.Generate(name);

			ThemeDefBase def = this[name];
			this._list.Remove(def);
			this._table.Remove(name);
		}


		/// <summary>
		/// Gets the number of definitions in this list.
		/// </summary>
		public int Count
		{
			get { return this._table.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether this array contains any definitions.
		/// </summary>
		public bool IsEmpty
		{
			get { return this._table.Count == 0; }
		}

		/// <summary>
		/// Gets or sets the <see cref="ThemeDefBase"/> with the specified unique name.
		/// </summary>
		public ThemeDefBase this[String name]
		{
			get
			{
				if (name == null) throw Exceptions.NullReference("name");
				if (!this._table.ContainsKey(name))
					throw KeyNotFoundException.Generate(name);
				return this._table[name] as ThemeDefBase;
			}
			set
			{
				if (name == null) throw Exceptions.NullReference("name");
				if (!this._table.ContainsKey(name))
				{
					// new definition
					this.Add(value);
					return;
				}

				// replace definition
				ThemeDefBase oldDef = this[name];
				int index = this._list.IndexOf(oldDef);
				// Replaced in place, so the definition keeps its position and the serialized order
				// does not change. The table key stays the given name even if the new value
				// carries another Name.
				this._list[index] = value;
				this._table[name] = value;
			}
		}


		/// <summary>
		/// Gets the <see cref="ThemeDefBase"/> associated with the specified index.
		/// </summary>
		public ThemeDefBase this[int index]
		{
			get
			{
				if (index < 0 || index >= this.Count) throw Exceptions.IndexOutOfRange("index", index, this.Count);
				return this._list[index] as ThemeDefBase;
			}
		}

		/// <summary>
		/// Determines if the specified definition is contained within this list.
		/// </summary>
		/// <param name="definition">Definition to locat within this list.</param>
		/// <returns>Returns <u>true</u> if the definition is found; otherwise, returns <u>false</u>.</returns>
		public bool Contains(ThemeDefBase definition)
		{
			if (definition == null) throw Exceptions.NullReference("definition");
			return this._table.ContainsKey(definition.Name);
		}

		/// <summary>
		/// Determines if the specified definition is contained within this list.
		/// </summary>
		/// <param name="name">Name of definition to locat within this list.</param>
		/// <returns>Returns <u>true</u> if the definition is found; otherwise, returns <u>false</u>.</returns>
		public bool Contains(String name)
		{
			if (name == null) throw Exceptions.NullReference("name");
			return this._table.ContainsKey(name);
		}


		/// <summary>
		/// Serialize this theme definition to the given XmlTextWriter.
		/// </summary>
		/// <param name="writer">Writer to serialize this theme definition into.</param>
		public virtual void Serialize(XmlTextWriter writer)
		{
			if (writer == null) throw Exceptions.NullReference("writer");
			writer.WriteStartElement(_XmlRoot); // header
			// Writes definitions in list order, so a file that is read and then written back keeps
			// its order apart from replaced duplicates.
			for (int i = 0; i < this.Count; i++) // defs
				this[i].Serialize(writer);
			writer.WriteEndElement(); // footer end
		}
	}
}
