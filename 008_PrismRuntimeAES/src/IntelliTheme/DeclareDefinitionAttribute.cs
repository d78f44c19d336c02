/*
 * Declares, on a class and possibly several times, one theme definition by type and name;
 * CreateDefinition later turns each declaration into a definition object bound to a given theme.
 */
using System;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.IntelliTheme
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
  public class DeclareDefinitionAttribute : Attribute
  {
    private ThemeDefTypes _defType;
    private String        _defName;

    public DeclareDefinitionAttribute(ThemeDefTypes defType, String defName)
    {
      if (defName == null)
      {
        throw Exceptions.NullReference("defName");
      }
      _defType = defType;
      _defName = defName;
    }

    public ThemeDefTypes DefinitionType
    {
      get
      {
        return _defType;
      }
    }

    public String DefinitionName
    {
      get
      {
        return _defName;
      }
    }

    public ThemeDefBase CreateDefinition(Theme theme)
    {
      // Defensive , make sure argument is valid
      if (theme == null)
      {
        throw Exceptions.NullReference("theme");
      }
      // Create the definition according to the type
      ThemeDefBase definitionBase = null;
      // Each known type maps to its own definition class, e.g. BodyColorDef gives a ThemeColorDef
      // with the declared name; any other value leaves the result null.
      switch (_defType)
      {
        case ThemeDefTypes.BodyColorDef:
          definitionBase = new ThemeColorDef(theme, _defName);
          break;
        case ThemeDefTypes.FontDef:
          definitionBase = new ThemeFontDef(theme, _defName);
          break;
        case ThemeDefTypes.BorderDef:
          definitionBase = new ThemeBorderDef(theme, _defName);
          break;
      }
      return definitionBase;
    }
  }
}
