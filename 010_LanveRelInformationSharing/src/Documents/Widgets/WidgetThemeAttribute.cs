/*
 * A class-level attribute, allowed once per class, that carries the theme font, border and
 * body-color definitions for a widget. It also carries three flags stating whether each definition
 * may be changed. All six values are fixed by the constructor and exposed read-only; DisableTheme
 * alone is settable, as a named argument. The constructor lists the definitions as font, border,
 * body but the flags as body, font, border. BorderDefs is virtual, so derived attributes can
 * supply other border definitions.
 */
using System;

using Prism.Runtime.AES.IntelliTheme;

namespace LanveRel.InformationSharing.Documents.Widgets {

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public class WidgetThemeAttribute : Attribute {
    protected ThemeFontDefs _theme_fontDefs;
    protected ThemeBorderDefs _theme_borderDefs;
    protected ThemeBodyColorDefs _theme_bodyDefs;

    protected bool _theme_commandManaged_bodyDefs;
    protected bool _theme_commandManaged_fontDefs;
    protected bool _theme_commandManaged_borderDefs;

    public WidgetThemeAttribute(
      ThemeFontDefs theme_fontDefs,
      ThemeBorderDefs theme_borderDefs,
      ThemeBodyColorDefs theme_bodyDefs,
      bool theme_commandManaged_bodyDefs,
      bool theme_commandManaged_fontDefs,
      bool theme_commandManaged_borderDefs

      )
      : base() {
      _theme_fontDefs = theme_fontDefs;
      _theme_borderDefs = theme_borderDefs;
      _theme_bodyDefs = theme_bodyDefs;

      _theme_commandManaged_bodyDefs = theme_commandManaged_bodyDefs;
      _theme_commandManaged_fontDefs = theme_commandManaged_fontDefs;
      _theme_commandManaged_borderDefs = theme_commandManaged_borderDefs;
    }


    public bool DisableTheme { get; set; }
    public ThemeBodyColorDefs BodyColorDefs { get { return _theme_bodyDefs; } }
    public virtual ThemeBorderDefs BorderDefs { get { return _theme_borderDefs; } }
    public ThemeFontDefs FontDefs { get { return _theme_fontDefs; } }

    public bool SupportBodyColorChanges { get { return _theme_commandManaged_bodyDefs; } }
    public bool SupportFontChanges { get { return _theme_commandManaged_fontDefs; } }
    public bool SupportBorderChanges { get { return _theme_commandManaged_borderDefs; } }
  }
}
