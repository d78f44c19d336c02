/*
 * A custom theme definition: a set of named font, color and border definitions, plus a list of the
 * names whose values have been explicitly set. The definitions are either read from XML or start
 * empty. In both cases ReadAttributes then adds any definition still missing that is declared
 * through DeclareDefinitionAttribute on the concrete type. Each setter looks a definition up by
 * name, checks its kind, changes one value and records the name as overridden. CreateDefinition
 * builds a concrete subclass from a CustomDef element by loading the named assembly and type, and
 * Serialize writes that element in the layout the XML constructor and CreateDefinition read back.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Drawing;

using Prism.Runtime.Common;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Drawing.Theme;
using System.Collections.Specialized;

namespace Prism.Runtime.AES.IntelliTheme
{
	/// <summary>
	/// Concrete subclasses implement UpdateDefinition. For CreateDefinition they need a constructor
	/// taking the theme, name and reader, or the theme and reader, or just the theme.
	/// </summary>
	public abstract class CustomThemeDefinition : ThemeDefBase
	{
		public const string _XmlRoot = "CustomDef";
		private const string _XmlAssemblyAtt = "Assembly";
		private const string _XmlOverridenDefsNode = "OverridenDefs";
		private const string _XmlTypeAtt = "Type";

		private ThemeDefinitions _defs;
		/// <summary>
		/// Names of definitions changed through the setters, each held at most once by SetOverriden
		/// and written as attributes by Serialize.
		/// </summary>
		private StringCollection _overridenDefs;

		public abstract void UpdateDefinition( Color origin );

		public CustomThemeDefinition( Theme theme, string name ) : base( theme, name )
		{
			_defs = new ThemeDefinitions();
			_overridenDefs = new StringCollection();
			ReadAttributes();
		}

		/// <summary>
		/// After the definitions are read, the reader may be on an OverridenDefs element, and every
		/// attribute value on it is taken as an overridden name, whatever the attribute is called.
		/// </summary>
		public CustomThemeDefinition( Theme theme, string name, XmlTextReader reader ) : base( theme, name )
		{
			_defs = new ThemeDefinitions( theme, reader );
			_overridenDefs = new StringCollection();

			if( reader.Name.Equals( _XmlOverridenDefsNode ) == true )
			{
				bool isEmpty = reader.IsEmptyElement;
				while( reader.MoveToNextAttribute() == true )
				{
					_overridenDefs.Add( reader.Value );
				}
				// An empty element needs one Read to move past it. A non-empty one gets an extra
				// Read first to reach its end tag, so it is expected to have no content.
				if( isEmpty == false )
				{
					reader.Read();
				}
				reader.Read();
			}

			// Runs after reading, so definitions declared on the type but absent from the saved
			// XML are still created.
			ReadAttributes();
		}

		private void ReadAttributes()
		{			
			// Attributes inherited from base classes are included; a name already in _defs is
			// skipped, so a definition read from XML, or an earlier attribute in the array, takes
			// precedence.
			DeclareDefinitionAttribute[] atts = (DeclareDefinitionAttribute[])this.GetType().GetCustomAttributes(typeof(DeclareDefinitionAttribute), true);
			for(int i =0; i < atts.Length; i++)
			{
				DeclareDefinitionAttribute att = atts[i];
				if( !_defs.Contains( att.DefinitionName ))
					_defs.Add( att.CreateDefinition(this.Theme ));
            }
		}

		public bool IsOverriden( string name )
		{
			if( name == null )
			{
				throw Exceptions.NullReference( "name" );
			}

			// A null name throws; otherwise the lookup is an exact, case-sensitive string match.
			return _overridenDefs.Contains( name );
		}

		public void ClearOverrides()
		{
			_overridenDefs.Clear();
		}

		public void ResetOverride( string name )
		{
			if( name == null )
			{
				throw Exceptions.NullReference( "name" );
			}
			// Removing a name that is not listed leaves the collection unchanged.
			_overridenDefs.Remove( name );
		}

		private void SetOverriden( ThemeDefBase definition )
		{
			// The check keeps a single entry when the same definition is set repeatedly.
			if( !_overridenDefs.Contains( definition.Name ) )
			{
				_overridenDefs.Add( definition.Name );
			}
		}

        /* Setter Overrides */
        public void SetFontName(string definitionName, string name)
        {
            if (definitionName == null)
            {
                throw Exceptions.NullReference("defintiionName");
            }

            ThemeFontDef def = null;

            // Throws DefinitionNotFoundException both when the name is missing and when it names a
            // definition of another kind, e.g. a color definition passed to a font setter; every
            // setter below uses the same check.
            if (_defs.Contains(definitionName) == false || _defs[definitionName] is ThemeFontDef == false)
                throw new DefinitionNotFoundException(definitionName + " Is not defined in theme.");

            def = _defs[definitionName] as ThemeFontDef;
            // The new font name itself is not checked and may be null.
            def.FontName = name;
            SetOverriden(def);
        }
		public void SetFontStyle( string definitionName, FontStyle fontStyle )
		{
			if( definitionName == null )
			{
				throw Exceptions.NullReference( "defintiionName" );
			}

			ThemeFontDef def = null;

			if( _defs.Contains( definitionName ) == false || _defs[definitionName] is ThemeFontDef == false)
				throw new DefinitionNotFoundException(definitionName + " Is not defined in theme.");

			def = _defs[definitionName] as ThemeFontDef;
			def.FontStyle = fontStyle;
			SetOverriden( def );
		}
		public void SetFontSize( string definitionName, float size )
		{
			if( definitionName == null )
			{
				throw Exceptions.NullReference( "defintiionName" );
			}

			ThemeFontDef def = null;

			if( _defs.Contains( definitionName ) == false || _defs[definitionName] is ThemeFontDef == false)
				throw new DefinitionNotFoundException(definitionName + " Is not defined in theme.");

			def = _defs[definitionName] as ThemeFontDef;
			def.FontSize = size;
			SetOverriden( def );
		}
		public void SetFontColor( string definitionName, Color fontColor )
		{
			if( definitionName == null )
			{
				throw Exceptions.NullReference( "defintiionName" );
			}

			ThemeFontDef def = null;

			if( _defs.Contains( definitionName ) == false || _defs[definitionName] is ThemeFontDef == false)
				throw new DefinitionNotFoundException(definitionName + " Is not defined in theme.");

			def = _defs[definitionName] as ThemeFontDef;
			def.Color = fontColor;
			SetOverriden( def );
		}
		public void SetFont( string definitionName, Font font )
		{			
			if( definitionName == null )
			{
				throw Exceptions.NullReference( "defintiionName" );
			}

			if( font == null )
			{
				throw Exceptions.NullReference( "font" );
			}

			ThemeFontDef def = null;

			if( _defs.Contains( definitionName ) == false || _defs[definitionName] is ThemeFontDef == false )
				throw new DefinitionNotFoundException(definitionName + " Is not defined in theme.");


			def = _defs[definitionName] as ThemeFontDef;

			// Copies only size, name and style; the definition's color stays as it was and the
			// Font object is not kept.
			def.FontSize = font.Size;
			def.FontName = font.Name;
			def.FontStyle = font.Style;
            
			SetOverriden( def );
		}
		public void SetColor( string definitionName, Color color )
		{
			if( definitionName == null )
			{
				throw Exceptions.NullReference( "defintiionName" );
			}

			ThemeColorDef def = null;

			if( _defs.Contains( definitionName ) == false || _defs[definitionName] is ThemeColorDef == false)
				throw new DefinitionNotFoundException(definitionName + " Is not defined in theme.");

			def = _defs[definitionName] as ThemeColorDef;
			def.MainColor = color;
			SetOverriden( def );
		}

		public void SetBorderColor( string definitionName, Color color )
		{
			if( definitionName == null )
			{
				throw Exceptions.NullReference( "defintiionName" );
			}

			ThemeBorderDef def = null;

			if( _defs.Contains( definitionName ) == false || _defs[definitionName] is ThemeBorderDef == false )
				throw new DefinitionNotFoundException( definitionName + " Is not defined in theme." );

			def = _defs[definitionName] as ThemeBorderDef;

			def.Color = color;
			SetOverriden( def);
		}
		public void SetBorderEdgeType( string definitionName, BorderEdgeType type )
		{
			if( definitionName == null )
			{
				throw Exceptions.NullReference( "defintiionName" );
			}

			ThemeBorderDef def = null;

			if( _defs.Contains( definitionName ) == false || _defs[definitionName] is ThemeBorderDef == false )
				throw new DefinitionNotFoundException( definitionName + " Is not defined in theme." );

			def = _defs[definitionName] as ThemeBorderDef;

			def.BorderStyle = type;
			SetOverriden( def );
		}
		public void SetBorderWidth( string definitionName, float width)
		{
			if( definitionName == null )
			{
				throw Exceptions.NullReference( "defintiionName" );
			}

			ThemeBorderDef def = null;

			if( _defs.Contains( definitionName ) == false || _defs[definitionName] is ThemeBorderDef == false )
				throw new DefinitionNotFoundException( definitionName + " Is not defined in theme." );

			def = _defs[definitionName] as ThemeBorderDef;

			def.Width = width;
			SetOverriden( def );
		}
		public void SetBorderDashStyle( string definitionName, System.Drawing.Drawing2D.DashStyle dashStyle )
		{
			if( definitionName == null )
			{
				throw Exceptions.NullReference( "defintiionName" );
			}
			ThemeBorderDef def = null;

			if( _defs.Contains( definitionName ) == false || _defs[definitionName] is ThemeBorderDef == false )
				throw new DefinitionNotFoundException( definitionName + " Is not defined in theme." );

			def = _defs[definitionName] as ThemeBorderDef;

			def.DashStyle = dashStyle;
			SetOverriden( def );
		}

		/* Properties */

		public ThemeDefinitions Definitions
		{
			get
			{
				return _defs;
			}
		}

		public static CustomThemeDefinition CreateDefinition( Theme theme, XmlTextReader reader)
		{
			if( theme == null)
				throw Exceptions.NullReference("theme");
			if(reader == null)
				throw Exceptions.NullReference("reader");

			// The reader must be on the CustomDef start element, because its attributes are read
			// before the first Read call.
			if( reader.Name.Equals( _XmlRoot ) == false)
				throw DeserializationException.Generate(reader.Name, _XmlRoot);

			string assemblyName = reader.GetAttribute( _XmlAssemblyAtt );
			if( assemblyName == null || assemblyName.Equals( string.Empty))
				throw new DeserializationException("Error Getting Definition Assembly name from XML");

			// A trailing .dll is removed whatever its case, e.g. Themes.DLL becomes Themes.
			if( assemblyName.ToLower().EndsWith(".dll"))
				assemblyName = assemblyName.Substring( 0, assemblyName.Length - 4);

			Assembly defAsmb = Assemblies.Get( assemblyName );

			if(defAsmb == null)
				throw new InvalidOperationException("Error Creating Assembly (" + assemblyName + ")from XML");

			string type = reader.GetAttribute( _XmlTypeAtt );

			if( type == null || type.Equals( string.Empty ))
				throw new DeserializationException("Error Getting Action type from XML");

			Type deftype = defAsmb.GetType( type );

			if( deftype == null)
				throw new InvalidOperationException("Error getting " + type + " from assembly: " + assemblyName);

			// Get the definition name
			if( !reader.MoveToAttribute( _XmlDefinitionName ) )
				throw new DeserializationException("Expecting DefName");
			string name = reader.Value;

			// Moves off the start element, so the subclass constructor begins at the node after
			// it.
			reader.Read();
			CustomThemeDefinition custdef = null;

			ExceptionHandler handler = new ExceptionHandler("CustomThemeDeserialization", true, false);
			// try to serialize using new Serializer approach
			if( !handler.RunSafe(new NullHandler(delegate()
			{
				// The constructor taking theme, name and reader is tried first; one taking only
				// theme and reader is the second choice and does not receive the name.
				if (deftype.GetConstructor(new Type[]{ typeof(Theme), typeof(string), reader.GetType() }) != null)
					custdef = (CustomThemeDefinition)Activator.CreateInstance(deftype, new object[] { theme, name, reader });
				else if (deftype.GetConstructor(new Type[]{ typeof(Theme), reader.GetType() }) != null)
					custdef = (CustomThemeDefinition)Activator.CreateInstance(deftype, new object[] { theme, reader });

				// An exception thrown here or inside a subclass constructor makes RunSafe report
				// failure and sends control to the fallback below.
				if( custdef == null )
					throw new InvalidOperationException("Error Creating Theme (" + type + ") from XML");
			})))
			{
				// fallback on old serialization system
				handler.LastExceptionWrap.AdditionalInfo =
					"CustomDefinitionType: " + type;
				ErrorReporting.ReportException(handler.LastExceptionWrap);

                // The fallback uses a constructor taking only the theme, so the saved name,
                // definitions and overrides are not read; ReadToSt is given the root name and
                // EndElement to reposition a reader the failed attempt may have left partway
                // through.
                custdef = (CustomThemeDefinition)Activator.CreateInstance(deftype, new object[] { theme });
				AbstractReader.ReadToSt(reader, _XmlRoot, XmlNodeType.EndElement);
            }

			// Steps past the node the reader was left on, in both the normal and the fallback
			// path.
			reader.Read();
            return custdef;
		}

		#region Overriden Methods

		public override ThemeDefTypes ThemeDef
		{
			get
			{
				return ThemeDefTypes.Custom;
			}
		}

		/// <summary>
		/// Reading is done by the XML constructor and CreateDefinition, so this override does
		/// nothing.
		/// </summary>
		override public void Deserialize( XmlTextReader reader)
		{
		}

		override public void Serialize( XmlTextWriter writer)
		{
			if( writer == null)
			{
				throw Exceptions.NullReference( "writer" );
			}

			writer.WriteStartElement( _XmlRoot );

			AssemblyName aname = this.GetType().Assembly.GetName();

			// Only the simple assembly name is written, and the type's full name from ToString is
			// what CreateDefinition passes to Assembly.GetType.
			writer.WriteAttributeString( _XmlAssemblyAtt, aname.Name);
			writer.WriteAttributeString( _XmlTypeAtt, this.GetType().ToString() );
			writer.WriteAttributeString( _XmlDefinitionName, this.Name);

			// Definitions are written before OverridenDefs, the order in which the XML constructor
			// reads them.
			_defs.Serialize( writer);

			// Each override name is written as an attribute whose name is built from its index. The reader
			// ignores attribute names and reads only the values.
			writer.WriteStartElement( _XmlOverridenDefsNode);
			for( int i = 0; i < _overridenDefs.Count; i++)
			{
				writer.WriteAttributeString( "Def" + i.ToString(), _overridenDefs[ i ] );
			}
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		#endregion
	}

	public class ThemeNotFoundException : InvalidOperationException  
	{
		public ThemeNotFoundException(string msg): base( msg )
		{
		}
	}
	/// <summary>
	/// Thrown by every setter above when the named definition is missing or is of the wrong kind.
	/// </summary>
	public class DefinitionNotFoundException : InvalidOperationException  
	{
		public DefinitionNotFoundException(string msg): base ( msg )
		{
		}
	
	}
	public class DefinitionErrorException : InvalidOperationException  
	{
		public DefinitionErrorException(string msg): base ( msg )
		{
		}
	}
}
