/*
 * Commands that record a color change as an undoable step, holding either one color or a named set
 * of colors, and store both the previous and new values in the command data. ChangeColorCommand
 * holds the values and forwards SetColor to the instance registered under its Name in the
 * document's ContextCommands, and that instance refreshes the UI. Undo and Redo each build a fresh
 * command through Clone, load it with the old or new values, and execute it with undo turned off.
 * UpdateThemeOriginCommand applies the color to the theme origin in its body, while
 * ThemeOriginModifiedCommand only carries a Theme through Execute.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;

namespace Prism.Runtime.AES.IntelliTheme
{
  [CommandSettings("ChangeColor", true, true)]
	public class ChangeColorCommand : CCCommand
	{
    /// <summary>
    /// Keys for single-color mode; in multi-color mode each dictionary entry is stored under a
    /// prefix, the separator and the entry key, e.g. entry "Title" of the new colors becomes
    /// "NEW_COLORS$#$Title".
    /// </summary>
    private const String _PrevColorKey = "PREV";
    private const String _NewColorKey = "NEW";
    private const String _PrevColorsKey = "PREV_COLORS";
    private const String _NewColorsKey = "NEW_COLORS";
    private const String SEPERATOR = "$#$";

    #region Fields

		protected Color oNewColor;

    /// <summary>
    /// Single previous color, used by Undo only while oOldColors is null.
    /// </summary>
    protected Color oOldColor;
    /// <summary>
    /// A non-null oOldColors switches Undo and serialization to the dictionaries; Redo decides by
    /// oNewColors instead.
    /// </summary>
    protected Dictionary<String, Color> oOldColors;
    protected Dictionary<String, Color> oNewColors;

		private bool oUpdateColorInUI;

    #endregion

		#region .Ctor

		public ChangeColorCommand(IContext document)
			: base(document)
		{
      SupportUndo = true;
      SupportUI = true;
		}

    public ChangeColorCommand(IContext document, Object[] args)
			: base(document, args)
		{
      SupportUndo = true;
      SupportUI = true;
		}

		#endregion

    #region Helper methods

    Color ExtractColor(string[,] data, int startIndex)
    {
      return Color.FromArgb(int.Parse(data[startIndex, 1]), int.Parse(data[startIndex + 1, 1]), int.Parse(data[startIndex + 2, 1]), int.Parse(data[startIndex + 3, 1]));
    }

    #endregion

    /// <summary>
    /// Stores the color here and, when another instance is registered under Name, also stores it
    /// there; only the registered instance calls RefreshUI, and only when SupportUI is set.
    /// </summary>
    public void SetColor(Color color)
    {
      oNewColor = color;
      ChangeColorCommand cmd = _document.ContextCommands[Name] as ChangeColorCommand;
      if (cmd != this)
      {
        cmd.SetColor(color);
      }

      if (SupportUI && cmd == this)
      {
        RefreshUI();
      }
    }

    public void SetColor(Dictionary<String, Color> colors)
    {
      oNewColors = colors;
      ChangeColorCommand cmd = _document.ContextCommands[Name] as ChangeColorCommand;
      if (cmd != this)
      {
        cmd.SetColor(colors);
      }

      if (SupportUI && cmd == this)
      {
        RefreshUI();
      }
    }

    /// <summary>
    /// The previous color is taken from the registered instance's NewColor before this instance
    /// takes the new one, so it holds the last value set through SetColor there.
    /// </summary>
    public void Execute(Color color)
    {
      oOldColor = (Document.ContextCommands[Name] as ChangeColorCommand).NewColor;

      oNewColor = color;
			
      base.Execute();
    }


		/// <summary>
		/// Empty here, so executing a plain ChangeColorCommand only records colors; subclasses
		/// override it to apply them.
		/// </summary>
		public override void ExecutionBody()
		{
    }

		/// <summary>
		/// Undo
		/// </summary>
		public override void Undo()
		{
			// The clone shares the document but has no colors, so the old value is loaded through
			// SetColor, which also updates the registered instance.
			ChangeColorCommand ecmd = Clone() as ChangeColorCommand;

      if (oOldColors != null)
      {
        ecmd.SetColor(oOldColors);
      }
      else
      {
        ecmd.SetColor(PreviousColor);
      }
      ecmd.CustomContext = CustomContext;


			// Turned off so that executing the undo is not itself kept as an undoable step, and
			// tagged as Undo before Execute runs.
			ecmd.SupportUndo = false;
			ecmd.UndoRedoState = UndoRedoState.Undo;

			ecmd.Execute();
		}

		/// <summary>
		/// Redo
		/// </summary>
		public override void Redo()
		{
			// Mirrors Undo with the new values; the dictionary is chosen when oNewColors is
			// non-null.
			ChangeColorCommand ecmd = Clone() as ChangeColorCommand;
			ecmd.CustomContext = CustomContext;
      if (oNewColors != null)
      {
        ecmd.SetColor(oNewColors);
      }
      else
      {
        ecmd.SetColor(oNewColor);
      }
			ecmd.UndoRedoState = UndoRedoState.Redo;
			ecmd.SupportUndo = false;
			ecmd.Execute();
		}

		public bool UpdateUIColor
		{
			get
			{
				return oUpdateColorInUI;
			}
			set
			{
				oUpdateColorInUI = value;
			}
		}

		public Color NewColor
		{
			get
			{
				return oNewColor;
			}
		}

		public Color PreviousColor
		{
			get
			{
				return oOldColor;
			}
			set
			{
				oOldColor = value;
			}
		}

    public Dictionary<String, Color> PreviousColors
    {
      get
      {
        return oOldColors;
      }
      set
      {
        oOldColors = value;
      }
    }

    /// <summary>
    /// Empty colors write no key, so DeserializeColor later returns Color.Empty for them.
    /// </summary>
    void SerializeColor(GenericDictionary cmdata, Color color, String colorKey)
    {
      if (!color.IsEmpty)
      {
        cmdata.Add(colorKey, CColors.ColorToString(color));
      }
    }

    Color DeserializeColor(GenericDictionary cmdata, String colorKey)
    {
      Color color = Color.Empty;
      if (cmdata.ContainsKey(colorKey))
      {
        color = CColors.StringToColor(cmdata[colorKey]);
      }

      return color;
    }

    /// <summary>
    /// The mode is chosen by oOldColors: dictionaries when it is set, otherwise the two single
    /// colors.
    /// </summary>
    protected override void SerializeCommandData(GenericDictionary cmdata)
    {
      base.SerializeCommandData(cmdata);
      if (oOldColors != null)
      {
        foreach (KeyValuePair<string, Color> entry in oOldColors)
        {
          SerializeColor(cmdata, entry.Value, _PrevColorsKey + SEPERATOR + entry.Key);
        }

        foreach (KeyValuePair<string, Color> entry in oNewColors)
        {
          SerializeColor(cmdata, entry.Value, _NewColorsKey + SEPERATOR + entry.Key);
        }
      }
      else
      {
        SerializeColor(cmdata, oOldColor, _PrevColorKey);
        SerializeColor(cmdata, oNewColor, _NewColorKey);
      }
    }

    /// <summary>
    /// The presence of the NEW key selects single-color mode. If the saved new color was Empty, no
    /// NEW key exists, so this falls to the other branch and leaves both dictionaries empty rather
    /// than null.
    /// </summary>
    protected override void DeserializeCommandData(GenericDictionary cmdata)
    {
      base.DeserializeCommandData(cmdata);
      if (cmdata.ContainsKey(_NewColorKey))
      {
        oOldColor = DeserializeColor(cmdata, _PrevColorKey);
        oNewColor = DeserializeColor(cmdata, _NewColorKey); 
      }
      else
      {
        String prevColorsKey = _PrevColorsKey + SEPERATOR;
        String newColorsKey = _NewColorsKey + SEPERATOR;

        oOldColors = new Dictionary<string, Color>();
        oNewColors = new Dictionary<string, Color>();

        foreach (String key in cmdata.Keys)
        {
          if (key.StartsWith(prevColorsKey))
          {
            // Replace drops the prefix, leaving the entry key, e.g. "PREV_COLORS$#$Title" gives
            // "Title".
            oOldColors.Add(key.Replace(prevColorsKey, ""), DeserializeColor(cmdata, key));
          }
          else if (key.StartsWith(newColorsKey))
          {
            oNewColors.Add(key.Replace(newColorsKey, ""), DeserializeColor(cmdata, key));
          }
        }
      }
    }

    /// <summary>
    /// Returns a fresh command on the same document without copying colors; Undo and Redo load them
    /// afterwards.
    /// </summary>
    public override object Clone()
    {
      return new ChangeColorCommand(_document);
    }
  }

  [CommandSettings("IntelliTheme_UpdateOrigin", true, true)]
  public class UpdateThemeOriginCommand : ChangeColorCommand
  {
    /// <summary>
    /// Hides the base Document with an IThemed view; both constructors reject documents that are
    /// not IThemed.
    /// </summary>
    public new IThemed Document { get { return base.Document as IThemed; } }

    public const string Key = "IntelliTheme_UpdateOrigin";

    public UpdateThemeOriginCommand(IContext document)
      : base(document)
    {
      if (!(document is IThemed))
      {
        throw Prism.Runtime.Base.Exceptions.TypeErrorException.Generate(document.GetType(), typeof(IThemed));
      }
      SupportUndo = true;
      UpdateUIColor = true;
    }

    public UpdateThemeOriginCommand(IContext document, Object[] args)
      : base(document, args)
    {
      if (!(document is IThemed))
      {
        throw Prism.Runtime.Base.Exceptions.TypeErrorException.Generate(document.GetType(), typeof(IThemed));
      }
      else if (!(document as IThemed).IsThemeRoot)
      {
        // Only this constructor requires a theme root; the single-argument one accepts any IThemed
        // document.
        throw new InvalidOperationException("UpdateThemeOriginCommand can only be attached to IThemed object defined as root");
      }
      SupportUndo = true;
      UpdateUIColor = true;
    }

    /// <summary>
    /// Captures the current origin before overwriting it, so Undo on this command restores the
    /// origin that was in place.
    /// </summary>
    public override void ExecutionBody()
    {
      oOldColor = Document.Theme.Origin;
      Document.Theme.Origin = NewColor;
    }

    /// <summary>
    /// Overridden so that the commands built by Undo and Redo run this ExecutionBody and not the
    /// empty base one.
    /// </summary>
    public override object Clone()
    {
      return new UpdateThemeOriginCommand(_document);
    }
  }

  [CommandSettings("IntelliTheme_OriginModified", true, true)]
  public class ThemeOriginModifiedCommand : DocCommand
  {
    private Theme _theme;

    public Theme Theme { get { return _theme; } }
    public new IThemed Document { get { return base.Document as IThemed; } }

    public const string Key = "IntelliTheme_OriginModified";

    public ThemeOriginModifiedCommand(IContext document)
      : base(document)
    {
      if (!(document is IThemed))
      {
        throw Prism.Runtime.Base.Exceptions.TypeErrorException.Generate(document.GetType(), typeof(IThemed));
      }
      // We don't support UI or undo now, but we can do it if we desire to do so for a specific application
      SupportUI = false;
      SupportUndo = false;
    }

    public ThemeOriginModifiedCommand(IContext document, Object[] args)
      : base(document, args)
    {
      if (!(document is IThemed))
      {
        throw Prism.Runtime.Base.Exceptions.TypeErrorException.Generate(document.GetType(), typeof(IThemed));
      }
      // We don't support UI or undo now, but we can do it if we desire to do so for a specific application
      SupportUI = false;
      SupportUndo = false;
    }

    /// <summary>
    /// The theme is stored before base.Execute so that it is already set during execution.
    /// </summary>
    public void Execute(Theme theme)
    {
      _theme = theme;
      base.Execute();
    }

    /// <summary>
    /// Nothing is applied; the stored Theme is the command's only payload.
    /// </summary>
    public override void ExecutionBody()
    {
    }

    public override object Clone()
    {
      return new ThemeOriginModifiedCommand(_document);
    }
  }
}
