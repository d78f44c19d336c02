using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Prism.Runtime.Base.Exceptions;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Managers.EnvSettings
{
	/// <summary>
	/// Holds the settings objects the packages declare with DeclareEnvSettingsAttribute (one per
	/// declaration, valid for the environment types it names) and loads/saves them as one XML file.
	/// </summary>
	public class EnvSettingsManager
	{
		private const string _RootNode = "EnvSettings";
		private const string _SettingsNode = "SettingsObject";
		private const string _TypeAtt = "Type";

		private static EnvSettingsManager _instance;

		private readonly ApplicationInstance _app;
		private readonly List<EnvSettingsBase> _settings = new List<EnvSettingsBase>();
		private bool _enabled = true;
		private string _settingsFile;

		public EnvSettingsManager(ApplicationInstance app)
		{
			PrismNullArgumentException.VerifyNotNull(app, "app");
			_app = app;
			_instance = this;
			_settingsFile = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
				Path.Combine("Prism", app.GetType().Name + ".EnvSettings.xml"));
		}

		/// <summary>
		/// The settings manager of the running application
		/// </summary>
		public static EnvSettingsManager Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// When false the settings are neither read from nor written to the settings file.
		/// </summary>
		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>
		/// The file the settings are kept in.
		/// </summary>
		public string SettingsFile
		{
			get { return _settingsFile; }
			set { _settingsFile = value; }
		}

		/// <summary>
		/// Creates the settings objects a package declares; each settings type needs a
		/// (EnvSettingsManager, PrismEnvironmentType) constructor.
		/// </summary>
		public void LoadSettings(Assembly assembly, DeclareEnvSettingsAttribute[] declarations)
		{
			if (declarations == null)
				return;
			for (int i = 0; i < declarations.Length; i++)
			{
				Type type = declarations[i].Type;
				if (!typeof(EnvSettingsBase).IsAssignableFrom(type))
					throw TypeErrorException.Generate(type, typeof(EnvSettingsBase));
				if (_settings.Exists(s => s.GetType() == type && s.EnvType == declarations[i].SupportedHosts))
					continue;
				_settings.Add((EnvSettingsBase)Activator.CreateInstance(type, new object[] { this, declarations[i].SupportedHosts }));
			}
		}

		/// <summary>
		/// Reads the saved values of the declared settings from the settings file.
		/// </summary>
		public void LoadSettings()
		{
			if (!_enabled || string.IsNullOrEmpty(_settingsFile) || !File.Exists(_settingsFile))
				return;
			using (XmlTextReader reader = new XmlTextReader(_settingsFile))
			{
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.Significant;
				Deserialize(reader);
			}
		}

		/// <summary>
		/// Writes the declared settings to the settings file.
		/// </summary>
		public void SaveSettings()
		{
			if (!_enabled || string.IsNullOrEmpty(_settingsFile))
				return;
			string dir = Path.GetDirectoryName(_settingsFile);
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			using (XmlTextWriter writer = new XmlTextWriter(_settingsFile, System.Text.Encoding.UTF8))
			{
				writer.WriteStartDocument();
				Serialize(writer);
				writer.WriteEndDocument();
			}
		}

		public void Serialize(XmlWriter writer)
		{
			PrismNullArgumentException.VerifyNotNull(writer, "writer");
			writer.WriteStartElement(_RootNode);
			for (int i = 0; i < _settings.Count; i++)
				_settings[i].Serialize(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads an EnvSettings element: each settings object is given to the declared object of its
		/// type; objects of unknown types are skipped.
		/// </summary>
		public void Deserialize(XmlReader reader)
		{
			PrismNullArgumentException.VerifyNotNull(reader, "reader");
			if (reader.MoveToContent() != XmlNodeType.Element || reader.Name != _RootNode)
				throw DeserializationException.Generate(reader.Name, _RootNode);
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return;
			}
			reader.Read();
			while (reader.MoveToContent() == XmlNodeType.Element && reader.Name == _SettingsNode)
			{
				string type = reader.GetAttribute(_TypeAtt);
				EnvSettingsBase settings = _settings.Find(s => s.GetType().ToString() == type);
				if (settings == null)
					reader.Skip();
				else
					settings.Deserialize(reader);
			}
		}

		/// <summary>
		/// The settings object of this key valid for the environment type, or null.
		/// </summary>
		public EnvSettingsBase GetSettings(PrismEnvironmentType envType, string key)
		{
			return _settings.Find(s => s.Key == key && (s.EnvType & envType) != 0);
		}

		public EnvSettingsBase GetSettings(Environment env, string key)
		{
			PrismNullArgumentException.VerifyNotNull(env, "env");
			return GetSettings(env.Type, key);
		}

		public T GetSettings<T>(PrismEnvironmentType envType, string key) where T : EnvSettingsBase
		{
			return (T)GetSettings(envType, key);
		}

		public T GetSettings<T>(Environment env, string key) where T : EnvSettingsBase
		{
			return (T)GetSettings(env, key);
		}

		/// <summary>
		/// Every settings object valid for the environment's type.
		/// </summary>
		public EnvSettingsBase[] GetAll(Environment env)
		{
			PrismNullArgumentException.VerifyNotNull(env, "env");
			return _settings.FindAll(s => (s.EnvType & env.Type) != 0).ToArray();
		}
	}
}
