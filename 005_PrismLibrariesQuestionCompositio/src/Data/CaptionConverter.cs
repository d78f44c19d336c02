using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

using Prism.Runtime.Base;

namespace Prism.Libraries.QuestionComposition.Data
{
  /// <summary>
  /// Maps single characters in captions to replacement characters, using the Conversion entry of
  /// the settings file that matches the data source.
  /// </summary>
  public class CaptionConverter
  {
    /// <summary>
    /// This Dictionary provides data fot key-value pairs for special byte-value conversions
    /// </summary>
    private Dictionary<byte, char> converterDictionary;

    /// <summary>
    /// indicator for active conversion
    /// </summary>
    private bool hasConverter;



    /// <summary>
    /// this is the location of the file that defines the conversions by datasource
    /// </summary>
    private static string conversionsXML = Path.Combine(AppStatics.ResourcesFolder, "ByteConversion.xml");



    /// <summary>
    /// constructor for caption converter specialized for datasource
    /// </summary>
    /// <param name="providerName"></param>
    /// <param name="serverAdress"></param>
    public CaptionConverter(string providerName, string serverAdress)
    {
      // Without the file, HasConverter stays false and ConvertValue returns its input unchanged.
      if (File.Exists(conversionsXML))
      {
        try
        {
          XmlDocument doc = new XmlDocument();
          doc.XmlResolver = null;
          doc.Load(conversionsXML);
          XmlNode rootNode = doc.SelectSingleNode("Conversions") as XmlNode;
          XmlNodeList sourceConverters = rootNode.SelectNodes("Conversion");
          foreach (XmlNode sourceConverter in sourceConverters)
          {
            string prov_att = sourceConverter.Attributes["ProviderName"].Value;
            string srvr_att = sourceConverter.Attributes["ServerAdress"].Value;
            // Provider must match exactly; an empty ServerAdress attribute matches any server.
            // When several entries match, the last one replaces the earlier dictionary.
            if (prov_att.Equals(providerName))
            {
              if (srvr_att == "" || srvr_att.Equals(serverAdress))
              {
                converterDictionary = new Dictionary<byte, char>();
                XmlNodeList entries = sourceConverter.SelectNodes("Entry");
                foreach (XmlNode entry in entries)
                {
                  // Keys are written in hex; values above 255 are truncated by the byte cast. A
                  // repeated key makes Add throw, which the catch below swallows.
                  byte key = (byte)Convert.ToInt32(entry.Attributes["key"].Value, 16);
                  // Only the first character of the value attribute is used; an empty value throws
                  // here.
                  char value = entry.Attributes["value"].Value[0];
                  converterDictionary.Add(key, value);
                }
                // Set only after the whole entry list loaded, so a failure midway leaves the
                // converter off unless an earlier entry had succeeded.
                hasConverter = true;
              }
            }
          }
        }
        catch (Exception)
        {
        }
      }
    }



    /// <summary>
    /// resolves the special byte mappings defined by this datasource
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public string ConvertValue(string value)
    {
      if (HasConverter)
      {
        char[] chars_value = new char[value.Length];
        for (int i = 0; i < value.Length; i++)
        {
          // Casting to byte keeps only the low 8 bits, so a character such as U+0141 looks up key
          // 0x41 as well.
          byte b = (byte)value[i];
          char c = value[i];
          if (converterDictionary.ContainsKey(b))
          { c = converterDictionary[b]; }
          chars_value[i] = c;
        }
          return new string(chars_value);
      }
      else
        return value;
    }



    /// <summary>
    /// indicator for active conversion
    /// </summary>
    public bool HasConverter
    {
      get { return hasConverter; }
      set { hasConverter = value; }
    }
  }
}
