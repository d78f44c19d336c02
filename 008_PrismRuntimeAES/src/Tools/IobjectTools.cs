using System;
using System.Collections.Generic;
using System.Text;
using Prism.Runtime.Base;
using System.Globalization;
using System.Xml;
using Prism.Runtime.Base.Exceptions;
using System.IO;
using System.Reflection;

namespace Prism.Runtime.AES.Tools
{
	/// <summary>
	/// Tools for object serialization
	/// </summary>
	public static class IobjectTools
	{
		/// <summary>
		/// XML node name root for serializing IObjects 
		/// </summary>
		public const string XmlRoot = "Iobject";
		/// <summary>
		/// XML attributes node (its child is attribute)
		/// </summary>
		public const string XmlAtts = "atts";

		/// <summary>
		/// Gets double value from a string
		/// </summary>
		/// <param name="value">Input value</param>
		/// <returns>Output double value</returns>
        public static double GetDoubleValue(this string value)
        {
            // Unparsable, null or empty input yields 0, not an error.
            double retVal = 0;
            double.TryParse(value, NumberStyles.Any, CommonConstants.Serialization_Culture, out retVal);
            return retVal;
        }
		/// <summary>
		/// Gets integer value from a string
		/// </summary>
		/// <param name="value">Input value</param>
		/// <returns>Output integer value</returns>
		public static int GetIntValue(this string value)
		{
            int retVal = 0;
            int.TryParse(value, NumberStyles.Any, CommonConstants.Serialization_Culture, out retVal);
            return retVal;
		}

        /// <summary>
        /// Gets long value from a string
        /// </summary>
        /// <param name="value">Input value</param>
        /// <returns>Output integer value</returns>
        public static long GetLongValue(this string value)
        {
            long retVal = 0;
            long.TryParse(value, NumberStyles.Any, CommonConstants.Serialization_Culture, out retVal);
            return retVal;
        }

		
		
		
		/// <summary>
		/// Gets boolean value from a string ("1" is true).
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool GetBoolValue(this string value)
        {
            // Anything other than exactly "1", including "true" and null, reads as false.
            return (value == "1");
        }
		/// <summary>
		/// Gets string value of a double using the serialization culture.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string GetStringValue(this double value)
        {
            return value.ToString(CommonConstants.Serialization_Culture);
        }
		/// <summary>
		/// Gets string value of a boolean ("1" or "0").
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string GetStringValue(this bool value)
        {
            return (value) ? "1" : "0";
        }

	    /// <summary>
        /// Gets string value of an integer using the serialization culture.
	    /// </summary>
	    /// <param name="i"></param>
	    /// <returns></returns>
	    public static string GetStringValue(this int i)
        {
            return i.ToString(CommonConstants.Serialization_Culture);
        }
		/// <summary>
		/// Gets string value of a time span in milliseconds.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string GetStringValue(this TimeSpan value)
        {
            // Written as total milliseconds so GetTimeSpan reads it back; 1.5 seconds becomes
            // "1500".
            return value.TotalMilliseconds.ToString(CommonConstants.Serialization_Culture);
        }

		/// <summary>
		/// Gets string value of a date in ticks.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string GetStringValue(this DateTime value)
        {
            // Written in ticks so that GetDateTime restores it exactly; the DateTimeKind is not
            // stored.
            return value.Ticks.ToString(CommonConstants.Serialization_Culture);
        }

		/// <summary>
		/// Gets a time span from a string in milliseconds.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
        public static TimeSpan GetTimeSpan(string value)
        {
            double totalmilliseconds;
            if(!double.TryParse(value, NumberStyles.Any, CommonConstants.Serialization_Culture, out totalmilliseconds))
                return TimeSpan.Zero;
            return TimeSpan.FromMilliseconds(totalmilliseconds);
        }

		/// <summary>
		/// Gets a date from a string in ticks.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
        public static DateTime GetDateTime(string value)
        {
            long ticks;
            if(!long.TryParse(value, NumberStyles.Any, CommonConstants.Serialization_Culture, out ticks))
                return CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;
            return new DateTime(ticks);
        }

		/// <summary>
		/// Gets the string, or an empty string for null.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string GetStringValue(this string value)
		{
			if(value == null)
				return string.Empty;
			return value;
		}

		/// <summary>
        /// Creates an Iobject of an existing assembly
		/// </summary>
		/// <param name="reader">XML reader</param>
		/// <param name="ssid">SSID</param>
		/// <returns>Object</returns>
		public static Iobject Create(XmlTextReader reader, string ssid)
        {
            return Create(reader, ssid, new object[]{});
        }

        /// <summary>
        /// Reads an Iobject from the reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="ssid"></param>
        /// <returns></returns>
        public static Iobject ReadIobject(this XmlTextReader reader, string ssid)
        {
            return Create(reader, ssid);
        }

        /// <summary>
        /// Reads an Iobject from the reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="ssid"></param>
        /// <param name="constructorArgs"></param>
        /// <returns></returns>
        public static Iobject ReadIobject(this XmlTextReader reader, string ssid, object[] constructorArgs)
        {
            return Create(reader, ssid, constructorArgs);
        }

		/// <summary>
		/// Creates an Iobject of an existing assembly
		/// </summary>
		/// <param name="reader">XML reader</param>
		/// <param name="ssid">SSID</param>
        /// <param name="constructorArgs">Arguments for constructor of the Iobject</param>
		/// <returns>Object</returns>
        public static Iobject Create(XmlTextReader reader, string ssid, object[] constructorArgs)
		{
            // parameters check
            PrismNullArgumentException.VerifyNotNull(reader, "reader");


            // verify that current XML reader node is of type Element and its name is XmlRoot
            DeserializationException.VerifyNode(reader, XmlRoot, XmlNodeType.Element);

            // get assembly name
            var assemblyName = reader.GetAttribute("assembly");
            // The element must carry both an assembly and a type attribute, as written by Save.
            if (assemblyName == null || assemblyName.Equals(string.Empty))
            {
                throw new DeserializationException("Error Getting Iobject Assembly name from XML");
            }

			// create assembly
			var iobjectAssembly = Prism.Runtime.Base.Assemblies.Get(assemblyName);
			if (iobjectAssembly == null)
			{
				throw new InvalidOperationException("Error Creating Assembly (" + assemblyName + ") from XML");
			}

            // get code type
            var codeType = reader.GetAttribute("type");
            if(codeType == null || codeType.Equals(string.Empty))
            {
                throw new DeserializationException("Error Getting Iobject type from XML");
            }

            // retrive an instance of the type from the assembly
            Type iobjType = iobjectAssembly.GetType(codeType);
            if (iobjType == null)
            {
                throw new InvalidOperationException("Error getting " + codeType + " from assembly: " + assemblyName);
            }

            // A null argument list means the parameterless constructor.
            if (constructorArgs == null)
            {
                constructorArgs = new object[] { };
            }

            // get types of instantiation parameters
            Type[] parameterTypes = new Type[constructorArgs.Length];
            // Constructor lookup uses the runtime types of the arguments, so a null argument
            // throws here and a constructor declared with a base or interface parameter type is
            // not found.
            for (int i = 0; i < constructorArgs.Length; ++i)
            {
                parameterTypes[i] = constructorArgs[i].GetType();
            }

            Iobject retVal = null;
            // make sure that constructor for the type exists
            if (iobjType.GetConstructor(parameterTypes) != null)
            {
                // instantiate the object
                retVal = (Iobject)Activator.CreateInstance(iobjType, constructorArgs);
            }

            if (retVal == null)
            {
                throw new InvalidOperationException("Error Creating Iobject (" + codeType + ") from XML. Constructor is missing.");
            }


            // move the reader to the child element (which would be the atts element)
            reader.Read();
            // load attributes to a Dictionary
            var _dict = new Dictionary<string, string>(reader.AttributeCount);
            // Reads every attribute of the atts element into the dictionary; a repeated name would
            // throw in Add.
            while (reader.MoveToNextAttribute())
            {
                _dict.Add(reader.Name, reader.Value);
            }


            // move past the atts element
            reader.Read();

            // The object reads its own content, and must leave the reader on the end of the
            // Iobject element so the next Read steps past it.
            retVal.Deserialize(reader, _dict, ssid);

            // move past the end of the Iobject element
            reader.Read();

            return retVal;
        }

        /// <summary>
        /// Checks whether the reader is positioned at a serialized object of the given type.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsAt(XmlTextReader reader, Type type)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");
            PrismNullArgumentException.VerifyNotNull(type, "type");

            // Throws NullReferenceException if a node named Iobject lacks an assembly or type
            // attribute.
            return reader.Name.Equals(IobjectTools.XmlRoot) &&
                    reader.GetAttribute("assembly").Equals(Assemblies.GetShortName(type.Assembly)) &&
                    reader.GetAttribute("type").Equals(type.ToString());
        }

        #region Cloning

        /// <summary>
        /// Clones an <see cref="Iobject"/> using its saving and loading mechanism.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Iobject Clone(Iobject obj)
        {
            return Clone(obj, new object[]{});
        }

        /// <summary>
        /// Clones an <see cref="Iobject"/> using its saving and loading mechanism.
        /// </summary>
        /// <remarks>
        /// Use it only if you want to clone an Iobject as a cross-checking. Otherwise it is higly NOT recommended
        /// because it would lead to huge overload.
        /// </remarks>
        /// <param name="obj">Object to be cloned.</param>
        /// <param name="constructionArgs">Construction parameters for the cloned <see cref="Iobject"/>.</param>
        /// <returns></returns>
        public static Iobject Clone(Iobject obj, params object[] constructionArgs)
        {
            // A full XML round trip through memory; this costs as much as a save plus a load, as
            // the remarks warn.
            Iobject retVal = null;
            using(MemoryStream stream = new MemoryStream())
            {
                XmlTextReader xmlReader = null;
                XmlTextWriter xmlWriter = null;
                try
                {
                    xmlWriter = new XmlTextWriter(stream, System.Text.Encoding.Unicode);
                    xmlWriter.Formatting = Formatting.Indented;
                    // Each side gets its own new ssid, so the load does not reuse the save
                    // session.
                    Save(obj, xmlWriter, Guid.NewGuid().ToString());
                    // Flushed before rewinding, or the reader could see a truncated document.
                    xmlWriter.Flush();
                    stream.Position = 0;
                    xmlReader = new XmlTextReader(stream);
                    xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
                    // Moves the reader onto the root element, which Create requires.
                    xmlReader.Read();
                    retVal = Create(xmlReader, Guid.NewGuid().ToString(), constructionArgs);
                }
                finally
                {
                    if(xmlWriter != null)
                        xmlWriter.Close();
                    if(xmlReader != null)
                        xmlReader.Close();
                }
            }
            return retVal;
        }

        #endregion

        #region Saving an Iobject
        /// <summary>
        /// Saves an Iobject object
        /// </summary>
        /// <param name="obj">Iobject to save</param>
        /// <param name="writer">XML writer</param>
        /// <param name="ssid">SSID</param>
        public static void Save(this Iobject obj, XmlTextWriter writer, string ssid)
        {
            PrismNullArgumentException.VerifyNotNull(obj, "obj");
            PrismNullArgumentException.VerifyNotNull(writer, "writer");

            // save the element
            writer.WriteStartElement(XmlRoot);
            // save assembly name
            writer.WriteAttributeString("assembly", Assemblies.GetShortName(obj.GetType().Assembly));
            // get type of the class
            var classType = obj.GetType();
            // save type of the class
            writer.WriteAttributeString("type", classType.ToString());

            // save inheritance attributes, it is optional
            writer.WriteStartElement(XmlAtts);
            // The atts element is always written, even when empty, because Create reads exactly
            // one child element before Deserialize.
            Dictionary<string, string> _dict = new Dictionary<string, string>();
            obj.GetAttributes(_dict);
            foreach (KeyValuePair<string, string> attribute in _dict)
            {
                writer.WriteAttributeString(attribute.Key, attribute.Value);
            }
            writer.WriteEndElement();

            obj.Serialize(writer, ssid);

            writer.WriteEndElement();
        }
        #endregion

    }
}
