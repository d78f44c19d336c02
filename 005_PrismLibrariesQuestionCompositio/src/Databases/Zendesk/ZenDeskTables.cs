/*
 * Loads the Zendesk table definitions, relationships and field value mappings from XML on the
 * first call and returns that one shared instance afterwards. A ZenDeskTable.xml in the resources
 * folder is kept only when it sets NotReplace. Otherwise the copy embedded in the assembly is
 * deserialized and then written out to the resources folder, replacing any file there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Databases.Zendesk.Tables;

namespace Prism.Libraries.QuestionComposition.Databases.Zendesk
{
    public class ZenDeskTables
    {
        /// <summary>
        /// Manifest resource name of the embedded XML, used both to deserialize it and to copy it
        /// to disk.
        /// </summary>
        private static readonly string TableEmbeddedPath = "Prism.Libraries.QuestionComposition.Databases.Zendesk.Tables.ZenDeskTable.xml";

        public List<ZenDeskTable> tables = new List<ZenDeskTable>();
        public List<RelationShip> Relationships = new List<RelationShip>();
        public List<FieldValue> FieldsFixValue = new List<FieldValue>();
        private static ZenDeskTables Instance;


        /// <summary>
        /// Read from the XML on disk; when true, that file is used instead of the embedded copy and
        /// is not overwritten.
        /// </summary>
        public bool NotReplace;

        private static readonly string FieldsPathDir = Path.Combine(AppStatics.ResourcesFolder, "Zendesk");
        private static readonly string FieldsPath = Path.Combine(AppStatics.ResourcesFolder, "Zendesk", "ZenDeskTable.xml");

        /// <summary>
        /// Private, so instances come only from deserialization inside CreateZenDeskTables.
        /// </summary>
        private ZenDeskTables()
        {

        }

        public static ZenDeskTables CreateZenDeskTables()
        {

            if (Instance == null)
            {
                // Set whenever the embedded copy was used; this triggers writing that copy to
                // FieldsPath below.
                bool loaded = false;
                Stream fStream;
                var serializer = new XmlSerializer(typeof(ZenDeskTables));
                if (File.Exists(FieldsPath))
                {
                    fStream = new FileStream(FieldsPath, FileMode.Open);
                    serializer = new XmlSerializer(typeof(ZenDeskTables));
                    Instance = (ZenDeskTables)serializer.Deserialize(fStream);
                    fStream.Close();
                    if (Instance.NotReplace == false)
                    {
                        fStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(TableEmbeddedPath);
                        loaded = true;
                        Instance = (ZenDeskTables)serializer.Deserialize(fStream);
                        fStream.Close();
                    }
                }
                else
                {

                    fStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(TableEmbeddedPath);
                    loaded = true;

                    Instance = (ZenDeskTables)serializer.Deserialize(fStream);
                    fStream.Close();

                }
                // Failures creating the folder or writing the file are swallowed, so the loaded
                // instance is still returned.
                try
                {
                    if (loaded)
                    {
                        Directory.CreateDirectory(FieldsPathDir);
                        using (Stream destination = File.Create(FieldsPath))
                        {
                            fStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(TableEmbeddedPath);
                            CopyStream(fStream, destination);
                        }
                    }
                    fStream.Close();
                }
                catch (Exception) { }
            }
            return Instance;
        }
        /// <summary>
        /// Copies in 8192-byte chunks until Read returns 0, then closes output, so the caller's
        /// stream is already closed when its using block ends.
        /// </summary>
        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[8192];
            int bytesRead;
            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
            output.Close();
        }
    }
}
