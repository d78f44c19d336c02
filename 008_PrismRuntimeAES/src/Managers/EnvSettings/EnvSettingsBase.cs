using System;
using System.Xml;
using System.Reflection;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

namespace Prism.Runtime.AES.Managers.EnvSettings
{
	/// <summary>
	/// Use this base class to declare your settings object. All of your settings must reside
	/// here as a property.
	/// </summary>
	public abstract class EnvSettingsBase
	{
		private const string _SerializePrefix		=	"Serialize";
		private const string _DeserializePrefix		=	"Deserialize";
		private const string _RootNode				=	"SettingsObject";
		private const string _PropertyNode			=	"Property";
		private const string _PropertyNameAtt		=	"Name";
		private const string _PropertyValueAtt		=	"Value";
		private const string _TypeAtt				=	"Type";
		private const string _CustomSerializationAtt=	"CustomSerialization";
		private const string _CustomValueSerializationNode	= "CustomValueSerialization";

		private EnvSettingsManager _host;
		private string _key;
		private PrismEnvironmentType _envType;

		/// <summary>
		/// creates the settings object and applies the default values of the current environment
		/// </summary>
		/// <param name="host">the settings manager host object (for deserializing)</param>
		/// <param name="envType">the current environment</param>
		/// <param name="key">this key would identify the settings file</param>
		protected EnvSettingsBase (EnvSettingsManager host, PrismEnvironmentType envType, string key)
		{
			PrismNullArgumentException.VerifyNotNull(host, "host");
			PrismNullArgumentException.VerifyNotNull(key, "key");

			_host = host; _key = key;

			_envType = envType;

			// Only public instance properties marked EnvSettingsProperty get defaults.
			PropertyInfo[] properties = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
			for (int i = 0 ; i < properties.Length ; i++)
				if (properties[i].GetCustomAttributes(typeof(EnvSettingsPropertyAttribute), true).Length > 0)
				{
					// set the default values:
					DefaultValueAttribute[] attrs = (DefaultValueAttribute[])properties[i].GetCustomAttributes(typeof(DefaultValueAttribute), true);

					// Attributes are applied in returned order and every match is set, so when
					// both an All default and an environment-specific one match, the last one
					// applied wins.
					for (int j = 0 ; j < attrs.Length ; j++)
						if ((attrs[j].EnvironmentType & envType) != 0)
							properties[i].SetValue(this, attrs[j].Value, null);
				}
		}

		/// <summary>
		/// Gets the envirnment as received at the ctor
		/// </summary>
		public PrismEnvironmentType EnvType
		{
			get { return _envType; }
		}

		/// <summary>
		/// gets the environment settings manager object
		/// </summary>
		public EnvSettingsManager Host
		{
			get { return _host; }
		}

		/// <summary>
		/// gets the settings key
		/// </summary>
		public string Key
		{
			get { return _key; }
		}

		#region SetValue & GetValue
		/// <summary>
		/// sets the value of a property by its name
		/// </summary>
		/// <param name="propertyName">the property of the object</param>
		/// <param name="value">what is the new value</param>
        public void SetValue(string propertyName, object value)
        {
            // Null values are rejected, so a property cannot be cleared through this call.
            PrismNullArgumentException.VerifyNotNull(value, "value");
            PrismNullArgumentException.VerifyNotNull(propertyName, "propertyName");

            PropertyInfo property = GetType().GetProperty(propertyName);
            if (property == null)
                throw new InvalidOperationException("Cannot find " + propertyName + " at " + GetType());

            property.SetValue(this, value, null);
        }

		/// <summary>
		/// sets the value of a property by its name
		/// </summary>
		/// <typeparam name="ValueType">the value type</typeparam>
		/// <param name="propertyName">the property of the object</param>
		/// <param name="value">the value to set</param>
		public void SetValue<ValueType> (string propertyName, ValueType value)
		{
			PrismNullArgumentException.VerifyNotNull(value, "value");
			PrismNullArgumentException.VerifyNotNull(propertyName, "propertyName");

			PropertyInfo property = GetType().GetProperty(propertyName);
			if (property == null)
				throw new InvalidOperationException("Cannot find " + propertyName + " at " + GetType());

			property.SetValue(this, value, null);
		}

		/// <summary>
		/// gets the value of a property by its name
		/// </summary>
		/// <param name="propertyName">the property of the object</param>
		/// <returns>the property value</returns>
		public object GetValue (string propertyName)
		{
			PrismNullArgumentException.VerifyNotNull(propertyName, "propertyName");

			PropertyInfo property = GetType().GetProperty(propertyName);
			if (property == null)
				throw new InvalidOperationException("Cannot find " + propertyName + " at " + GetType());

			return property.GetValue(this, null);
		}

		/// <summary>
		/// gets the value of a property by its name
		/// </summary>
		/// <typeparam name="ReturnType">the expected value type</typeparam>
		/// <param name="propertyName">the property of the object</param>
		/// <returns>the property value</returns>
		public ReturnType GetValue<ReturnType>(string propertyName)
		{
			PrismNullArgumentException.VerifyNotNull(propertyName, "propertyName");

			PropertyInfo property = GetType().GetProperty(propertyName);
			if (property == null)
				throw new InvalidOperationException("Cannot find " + propertyName + " at " + GetType());

			// The cast throws if the stored value is not of ReturnType; enums read back from XML
			// hold an int until converted by the property setter.
			return (ReturnType) property.GetValue(this, null);
		}
		#endregion

		#region Serialization & DeSerialization
		private void WriteProperty (XmlWriter writer,  PropertyInfo property)
		{
			// check special serialization type is required:
			object value = property.GetValue(this, null);
			// Throws on a null value, so every serialized property needs a non-null value; a
			// string default must therefore be set.
			string type = value.GetType().ToString();
			// All enums are tagged with the System.Enum name and written as their int value, e.g.
			// a member with value 2 is written as "2".
			if (typeof(Enum).Equals(value.GetType().BaseType))
				type = typeof(Enum).ToString();

			writer.WriteStartElement(_PropertyNode);
			writer.WriteAttributeString(_PropertyNameAtt, property.Name);
            writer.WriteAttributeString(_TypeAtt, type);
            // The custom method is looked up by name: property Layout needs a public
            // SerializeLayout(XmlTextWriter) and DeserializeLayout(XmlTextReader).
            bool customSerialization = property.GetCustomAttributes(typeof(UseCustomSerializationAttribute), true).Length == 1;
			writer.WriteAttributeString(_CustomSerializationAtt, customSerialization ? "1" : "0");

			if (customSerialization)
			{
				writer.WriteStartElement(_CustomValueSerializationNode);

				MethodInfo method = GetType().GetMethod(_SerializePrefix + property.Name, new Type[] { typeof(XmlTextWriter) });
				if (method == null)
					throw new InvalidOperationException("A Public Serialize" + property.Name + " Must be declared if UseCustomSerializationAttribute is defined");

				method.Invoke(this, new object[] { writer });

				writer.WriteEndElement();
			}
			else
			{
				if (value is Enum)
					value = ((int)value).ToString();
				else if (value is bool)
					value = (bool)value ? "1" : "0";
				else if (value is System.Drawing.Size)
				{
					System.Drawing.Size point = (System.Drawing.Size)value;
					// Pairs are joined by ';', e.g. Size 800x600 becomes "800;600"; doubles use
					// the current culture, so reading must run under the same one.
					value = point.Width + ";" + ((System.Drawing.Size)value).Height;
				}
				else if (value is System.Windows.Size)
				{
					System.Windows.Size point = (System.Windows.Size)value;
					value = point.Width + ";" + ((System.Windows.Size)value).Height;
				}
				else if (value is System.Windows.Point)
				{
					System.Windows.Point point = (System.Windows.Point)value;
					value = point.X + ";" + ((System.Windows.Point)value).Y;
				}
				else if (value is System.Drawing.Point)
				{
					System.Drawing.Point point = (System.Drawing.Point)value;
					value = point.X + ";" + ((System.Drawing.Point)value).Y;
				}
				else if (value is Int32
					|| value is Int16
					|| value is Byte
					|| value is Int64
					|| value is Double
					|| value is Single)
					value = value.ToString();
				else if (value is System.Drawing.Color)
					value = CColors.ColorToString((System.Drawing.Color)value);
				else if (!(value is string))
					throw TypeErrorException.Generate(value.GetType(), typeof(object));

				// Values other than strings, numbers, bool, enum, size, point and color were
				// rejected above.
				writer.WriteAttributeString(_PropertyValueAtt, value.ToString());
			}

			writer.WriteEndElement();
		}

		private void ReadPropertyValue (XmlReader reader)
		{
			object val = null;

			// read operation
            string name = reader.GetAttribute(_PropertyNameAtt),
                    typeString = reader.GetAttribute(_TypeAtt),
                    value = reader.GetAttribute(_PropertyValueAtt);

			// Properties missing from the current type are skipped so older files still load.
			bool customSerialization = reader.GetAttribute(_CustomSerializationAtt) == "1";

			PropertyInfo property = GetType().GetProperty(name);
			if (property == null)
			{
				if (customSerialization)
				{
					// simple ignore the settings;
					reader.ReadOuterXml();
				}
				else
					reader.Read();

				// unknown property, skip it
				return;
			}

			if (customSerialization)
			{
				// find out the deserialization method
				MethodInfo method = GetType().GetMethod(_DeserializePrefix + property.Name, new Type[] { typeof(XmlTextReader) });
				if (method == null)
					throw new InvalidOperationException("A Public Deserialize" + property.Name + " Must be declared if UseCustomSerializationAttribute is defined");

				// Moves past the Property element and into CustomValueSerialization, so the custom
				// reader starts at its own content.
				reader.Read();
				reader.Read();
				val = method.Invoke(this, new object[] { reader });
				// Steps over the closing custom-value element left after the custom reader
				// returns.
				reader.Read();
				// already read within the sub class at the serialization
			}
			else
			{
				if (typeString.Equals(typeof(string).ToString()))
					val = value;
				else if (typeString.Equals(typeof(Enum).ToString()))
					val = int.Parse(value);
				else if (typeString.Equals(typeof(System.Drawing.Size).ToString()))
				{
					string[] sizes = value.Split(new char[] { ';' });
					val = new System.Drawing.Size(int.Parse(sizes[0]), int.Parse(sizes[1]));
				}
				else if (typeString.Equals(typeof(System.Windows.Size).ToString()))
				{
					string[] sizes = value.Split(new char[] { ';' });
					val = new System.Windows.Size(Double.Parse(sizes[0]), Double.Parse(sizes[1]));
				}
				else if (typeString.Equals(typeof(System.Windows.Point).ToString()))
				{
					string[] points = value.Split(new char[] { ';' });
					val = new System.Windows.Point(Double.Parse(points[0]), Double.Parse(points[1]));
				}
				else if (typeString.Equals(typeof(System.Drawing.Point).ToString()))
				{
					string[] points = value.Split(new char[] { ';' });
					val = new System.Drawing.Point(int.Parse(points[0]), int.Parse(points[1]));
				}
				else if (typeString.Equals(typeof(Double).ToString()))
					val = Double.Parse(value);
				else if (typeString.Equals(typeof(Single).ToString()))
					val = Single.Parse(value);
				else if (typeString.Equals(typeof(Int64).ToString()))
					val = Int64.Parse(value);
				else if (typeString.Equals(typeof(Int32).ToString()))
					val = int.Parse(value);
				else if (typeString.Equals(typeof(Int16).ToString()))
					val = Int16.Parse(value);
				else if (typeString.Equals(typeof(Byte).ToString()))
					val = Byte.Parse(value);
				else if (typeString.Equals(typeof(Boolean).ToString()))
					val = value == "1";
				else if (typeString.Equals(typeof(System.Drawing.Color).ToString()))
					val = CColors.StringToColor(value);
				else
					throw new TypeErrorException("Unexpected type: " + typeString);
			}

			property.SetValue(this, val, null);

			// Advances to the next sibling; Deserialize relies on this to reach the root end tag.
			reader.Read();
		}

		/// <summary>
		/// Don't call this method directly. The framework would take care of it.
		/// </summary>
		/// <param name="writer"></param>
		public void Serialize (XmlWriter writer)
		{
			PrismNullArgumentException.VerifyNotNull(writer, "writer");

			// Each settings object is one SettingsObject element tagged with its full type name,
			// checked on read.
			writer.WriteStartElement(_RootNode);
			writer.WriteAttributeString(_TypeAtt, GetType().ToString());

			PropertyInfo[] properties = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
			for (int i = 0 ; i < properties.Length ; i++)
				if (properties[i].GetCustomAttributes(typeof(EnvSettingsPropertyAttribute), true).Length == 1)
					WriteProperty(writer, properties[i]);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Don't call this method directly. The framework would take care of it.
		/// </summary>
		/// <param name="reader"></param>
		public void Deserialize (XmlReader reader)
		{
			PrismNullArgumentException.VerifyNotNull(reader, "reader");

			string type = reader.GetAttribute(_TypeAtt);
			// Rejects files written for another settings type.
			if (!GetType().ToString().Equals(type))
				throw new DeserializationException("Cannot deserialize " + type + " to " + GetType().ToString());
				// the type isn't the same as expected

			reader.Read(); // move to the next node, hopefully the Property node
			if (!reader.Name.Equals(_PropertyNode))
				return; // no properties has been serialized

			// Loops until the reader lands on the closing SettingsObject; a malformed file without
			// it does not end.
			while (true)
			{
				if (reader.Name.Equals(_RootNode))
					break;

				ReadPropertyValue(reader);
			}

			// Consumes the SettingsObject end tag so the caller's reader is past this object.
			reader.Read(); // read the end of node
		}
		#endregion
	}
}
