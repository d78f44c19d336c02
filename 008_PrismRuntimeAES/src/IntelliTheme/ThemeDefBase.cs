/*
 * Base for theme definitions that belong to one Theme and are identified by a name and an integer
 * key, where key -1 marks a custom definition. A definition is created either from a name,
 * optionally with a key, or from an XML element through the virtual Deserialize, which requires
 * both the key and name attributes. Subclasses add their own attributes, using WriteColor and
 * ReadColor to store a color as four component attributes. An implicit conversion gives the main
 * color of the color, font and border definitions.
 */
using System;
using System.Xml;
using System.Drawing;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.IntelliTheme
{
  public abstract class ThemeDefBase
  {
    #region Defines

    // Xml Parsing Support 
    private const String _XmlAlphaPostfix = "_A";
    /// <summary>
    /// A color named "Main" is written as the attributes Main_A, Main_R, Main_G and Main_B.
    /// </summary>
    private const String _XmlRedPostfix = "_R";
    private const String _XmlGreenPostfix = "_G";
    private const String _XmlBluePostfix = "_B";
    protected const String _XmlDefinitionName = "DefName";
    protected const String _XmlDefinitionKey = "DefKey";

    /// <summary>
    /// Custom definition key
    /// </summary>
    public const int _CustomDefKey = -1;
    #endregion

    #region Fields

    // Definintion Name
    private String _name;
    // Definintion Key
    private Int32 _defKey;
    // Parent theme control
    private Theme _theme;

    #endregion

    #region Ctor & Dtor

    public ThemeDefBase(Theme theme, String name)
    {
      if (name == null)
      {
        throw Exceptions.NullReference("name");
      }
      if (theme == null)
      {
        throw Exceptions.NullReference("theme");
      }
      _theme = theme;
      _name = name;
      _defKey = _CustomDefKey;
    }

    /// <summary>
    /// Unlike the name-only constructor, the key is taken as given, so passing -1 still makes
    /// IsCustomDefinition true.
    /// </summary>
    public ThemeDefBase(Theme theme, String name, Int32 defKey)
    {
      if (name == null)
      {
        throw Exceptions.NullReference("name");
      }
      if (theme == null)
      {
        throw Exceptions.NullReference("theme");
      }
      _theme = theme;
      _name = name;
      _defKey = defKey;
    }

    /// <summary>
    /// Name and key come only from Deserialize; since it is virtual, a subclass override runs here
    /// before the subclass constructor's own body.
    /// </summary>
    public ThemeDefBase(Theme theme, XmlTextReader reader)
    {
      // Defensive, make sure reader argument is valid
      if (reader == null)
      {
        throw Exceptions.NullReference("reader");
      }
      if (theme == null)
      {
        throw Exceptions.NullReference("theme");
      }
      _theme = theme;
      // Deserialize definition
      Deserialize(reader);
    }

    #endregion

    #region Helper methods

    /// <summary>
    /// Writes attributes only, so the caller must have an element open, e.g. Color.FromArgb(255,
    /// 10, 20, 30) under "Main" writes Main_A="255", Main_R="10", Main_G="20", Main_B="30".
    /// </summary>
    protected void WriteColor(XmlTextWriter writer, String name, Color c)
    {
      // Write out the color information for the entry
      writer.WriteAttributeString(name + _XmlAlphaPostfix, c.A.ToString());
      writer.WriteAttributeString(name + _XmlRedPostfix, c.R.ToString());
      writer.WriteAttributeString(name + _XmlGreenPostfix, c.G.ToString());
      writer.WriteAttributeString(name + _XmlBluePostfix, c.B.ToString());
    }

    /// <summary>
    /// Components are read in A, R, G, B order, and a missing attribute at any step gives
    /// Color.Empty, discarding the parts already read; a non-numeric value makes int.Parse throw,
    /// and values outside 0 to 255 make Color.FromArgb throw.
    /// </summary>
    protected Color ReadColor(XmlTextReader reader, String name)
    {
      // Read the color information for the entry
      int A = 0, R = 0, G = 0, B = 0;
      if (!reader.MoveToAttribute(name + _XmlAlphaPostfix))
      {
        return Color.Empty;
      }
      A = int.Parse(reader.Value);

      if (!reader.MoveToAttribute(name + _XmlRedPostfix))
      {
        return Color.Empty;
      }
      R = int.Parse(reader.Value);

      if (!reader.MoveToAttribute(name + _XmlGreenPostfix))
      {
        return Color.Empty;
      }
      G = int.Parse(reader.Value);

      if (!reader.MoveToAttribute(name + _XmlBluePostfix))
      {
        return Color.Empty;
      }
      B = int.Parse(reader.Value);

      return Color.FromArgb(A, R, G, B);
    }

    #endregion

    #region Properties

    public Theme Theme
    {
      get
      {
        return _theme;
      }
    }

    /// <summary>
    /// True for the name-only constructor and for any key equal to -1, including one read from XML.
    /// </summary>
    public bool IsCustomDefinition
    {
      get
      {
        return _defKey == _CustomDefKey;
      }
    }

    public String Name
    {
      get
      {
        return _name;
      }
    }

    public Int32 DefinitionKey
    {
      get
      {
        return _defKey;
      }
    }

    public abstract ThemeDefTypes ThemeDef
    {
      get;
    }
    #endregion

    #region Serialize \ Deserialize

    /// <summary>
    /// The reader must be on the definition element; the key is read before the name, and a missing
    /// attribute throws before either field changes.
    /// </summary>
    public virtual void Deserialize(XmlTextReader reader)
    {
      // Attribute the definition key
      if (!reader.MoveToAttribute(_XmlDefinitionKey))
      {
        throw new DeserializationException("Expecting DefKey");
      }
      _defKey = int.Parse(reader.Value);

      // Attribute The Definition name
      if (!reader.MoveToAttribute(_XmlDefinitionName))
      {
        throw new DeserializationException("Expecting DefName");
      }
      _name = reader.Value;
    }

    public virtual void Serialize(XmlTextWriter writer)
    {
      // serilaize the keys
      writer.WriteAttributeString(_XmlDefinitionKey, _defKey.ToString());
      writer.WriteAttributeString(_XmlDefinitionName, _name);
    }
    #endregion

    #region Operator Overloads
    /// <summary>
    /// A null definition or any other subclass converts to Color.Empty, because the type checks all
    /// fail.
    /// </summary>
    public static implicit operator Color(ThemeDefBase def)
    {
      Color color = Color.Empty;
      if (def is ThemeColorDef)
      {
        color = (def as ThemeColorDef).MainColor;
      }
      else if (def is ThemeFontDef)
      {
        color = (def as ThemeFontDef).Color;
      }
      else if (def is ThemeBorderDef)
      {
        color = (def as ThemeBorderDef).Color;
      }

      return color;
    }

    #endregion
  }
}
