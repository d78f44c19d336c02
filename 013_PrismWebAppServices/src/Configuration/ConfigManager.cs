/*
 * Holds an XML document tied to a file path, loading it in the constructor or through Load and
 * writing it back through Save. Deserialize separately copies the child elements of an XmlNode
 * onto same-named public properties or fields of an object by reflection. Load and Save both
 * require XmlFile to be set first.
 */
using System;
using System.Xml;
using System.Threading;
using System.Reflection;
using System.Xml.Linq;

namespace Prism.Web.AppServices.Configuration
{
    public class ConfigManager
    {
        private const string DEFAULT_ROOT_ELEMENT_NAME = "Root";
        public const  string SECURITY_CONFIGURATION_LOCATION = "~/App_Data/Configurations/security.config";
        public const  string SYSTEM_CONFIGURATION_LOCATION = "~/App_Data/Configurations/system.config";

        string _xmlFile;
        XDocument _xmlDOM;

        public ConfigManager()
        {
            XmlDomDoc = new XDocument();
        }

        public ConfigManager(string xmlFile) : this()
        {
            XmlFile = xmlFile;

            try
            {
                // A missing or malformed file is swallowed, leaving the empty document from the
                // default constructor.
                XmlDomDoc = XDocument.Load(XmlFile);
            }
            catch
            { /* ignore */ }
        }

        public string XmlFile
        {
            get { return _xmlFile; }
            set { _xmlFile = value; }
        }

        public XDocument XmlDomDoc
        {
            get { return _xmlDOM; }
            set { _xmlDOM = value; }
        }

        public XDocument XmlRootElement
        {
            // Document on an XDocument is that document itself, so this returns the same object as
            // XmlDomDoc.
            get { return XmlDomDoc.Document; }
        }

        public object Deserialize(object targetObj, XmlNode graftPointNode)
        {
            if (graftPointNode.ChildNodes.Count == 0)
            {
                return targetObj;
            }

            // Each child supplies its name and full inner text, e.g. <Timeout>30</Timeout> assigns
            // the string "30" to a property named Timeout, matched case-insensitively.
            foreach (XmlNode NodeTemp1 in graftPointNode.ChildNodes)
            {
                String sTemp1 = NodeTemp1.Name;
                String sTemp2 = NodeTemp1.InnerText;
                // These flags match public instance properties only.
                BindingFlags bT1 = BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance;

                PropertyInfo piTemp = targetObj.GetType().GetProperty(sTemp1, bT1);
                if (piTemp != null)
                {
                    piTemp.SetValue(targetObj, (Object)sTemp2, null);
                    continue;
                }

                // The field lookup uses default binding, so it is case-sensitive and sees public
                // fields only.
                FieldInfo fiTemp = targetObj.GetType().GetField(sTemp1);
                if (fiTemp != null)
                {
                    fiTemp.SetValue(targetObj, (Object)sTemp2);
                }
            }
            return targetObj;
        }

        public void Load()
        {
            if (XmlDomDoc == null)
            {
                XmlDomDoc = new XDocument();
            }

            if (XmlFile == null || XmlFile.Length < 1)
            {
                throw new NullReferenceException("the xml file name is null or not set");
            }

            // Unlike the constructor, Load lets file and parse errors propagate.
            XmlDomDoc = XDocument.Load(XmlFile);
        }

        public void Save()
        {
            if (XmlDomDoc == null)
            {
                return;
            }

            if (XmlFile == null || XmlFile.Length < 1)
            {
                throw new NullReferenceException("the xml file name is null or not set");
            }

            try
            {
                // Locking on the instance serialises concurrent Save calls on the same manager.
                Monitor.Enter(this);
                XmlDomDoc.Save(XmlFile);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void Save(string sFilename)
        {
            // The new path is kept, so later Save and Load calls use it.
            XmlFile = sFilename;
            Save();
        }
    }
}
