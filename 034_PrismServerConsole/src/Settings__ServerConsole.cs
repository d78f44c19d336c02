/*
 * Persisted console preferences holding the ShowSplash flag, serialised as an XML attribute.
 * Instance is fetched from SettingsBase.Get on first access and cached. The setter raises
 * PropertyChanged only when the value actually changes.
 */
#region REFERENCES...
using Prism.Runtime.Base;
using System.Xml.Serialization;
#endregion

namespace Prism.ServerConsole
{
  public class Settings__ServerConsole : SettingsBase
  {
    static Settings__ServerConsole _instance;

    bool _showSplash;

    public static Settings__ServerConsole Instance
    {
      get { return _instance ?? (_instance = SettingsBase.Get<Settings__ServerConsole>()); }
    }

    [XmlAttribute, DefaultValue(false)]
    public bool ShowSplash
    {
      get { return _showSplash; }
      set
      {
        if (_showSplash != value)
        {
          _showSplash = value;

          RaisePropertyChanged("ShowSplash");
        }
      }
    }
  }
}
