/*
 * Copies a project file to a sibling named "<name> (converted).psm", opens the copy as AESStorage
 * and renames the old data source to the new one inside it. Execute builds an ordered list of
 * old/new text pairs. Drill then walks every folder and file, loading each file as encrypted,
 * compressed or plain XML, whichever read succeeds first. The recursive Replace rewrites
 * attributes and leaf text and descends by file-specific rules; for repository.dat it also decodes
 * the BinHex CONTENT blocks. Changed files are kept in _converted by the type they were loaded as,
 * and are written back with the matching setter before the storage is disconnected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.ServiceProcess;
using System.Xml;
using System.Xml.Linq;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Serialization.Compound;
using Prism.Shell.Execution;
using Prism.Shell.Parameters;
using Prism.Shell.Resources;
using System.Linq;
using Prism.Runtime.Common.Resources;
using System.Runtime.InteropServices;

namespace Prism.Shell.Commands.Psm
{
    /// <summary>
    /// Renames a data source inside a converted copy of a project file.
    /// </summary>
    public class ChangeDatasource : IMethodBody
    {
        /// <summary>
        /// Storage for the copy. It is set in Execute and disposed and cleared in that method's
        /// finally block, so it is only valid during one Execute run.
        /// </summary>
        AESStorage _psm;
        /// <summary>
        /// Holds one map of changed XML per filetypes value, indexed by casting the enum to int, so
        /// each file is saved the same way it was read.
        /// </summary>
        Dictionary<CFile, XElement>[] _converted = new Dictionary<CFile, XElement>[] { new Dictionary<CFile, XElement>(), new Dictionary<CFile, XElement>(), new Dictionary<CFile, XElement>() };
        /// <summary>
        /// The declaration order gives the values 0, 1 and 2 that index _converted.
        /// </summary>
        enum filetypes { def, encrypted, compressed };

        public string File { get; set; }
        public string Prev { get; set; }
        public string New { get; set; }

        /// <summary>
        /// Tries each pair in list order and stops at the first rule that matches, so at most one
        /// substitution is made per value. Example: with pair ("a","b"), "xa" becomes "xb" by the
        /// endswith rule. Returns true only when the text changed. The Replace command uses it
        /// too.
        /// </summary>
        internal static bool Replace(string value, List<Tuple<string, string>> l, bool equals, bool startwith, bool endswith, bool contained, out string newvalue)
        {
            newvalue = value;
            foreach (Tuple<string, string> t in l)
            {
                // An exact match is tested before any partial rule for the same pair. The length
                // comparison is a quick test ahead of Equals.
                if (equals && value.Length == t.Item1.Length && value.Equals(t.Item1))
                {
                    newvalue = t.Item2;
                    break;
                }

                // Only the first occurrence is found, so the contained rule replaces just that
                // one. With pair ("a","b"), "xaay" becomes "xbay".
                int pos = value.IndexOf(t.Item1);
                if (pos != -1)
                {
                    if (startwith && pos == 0)
                    {
                        newvalue = t.Item2 + value.Substring(t.Item1.Length);
                        break;
                    }
                    if (endswith && value.EndsWith(t.Item1))
                    {
                        // The suffix is cut by length so that only the trailing occurrence is
                        // replaced, even when the search text occurs more than once.
                        newvalue = value.Substring(0, value.Length - t.Item1.Length) + t.Item2;
                        break;
                    }

                    if (contained)
                    {
                        newvalue = value.Substring(0, pos) + t.Item2 + value.Substring(pos + t.Item1.Length);
                        break;
                    }
                }
            }
            return value != newvalue;
        }

        /// <summary>
        /// Returns true if anything in the element's subtree changed. Attributes use all four match
        /// rules, and leaf text uses all of them except endswith. When drill is set, the file name
        /// picks which children are searched.
        /// </summary>
        bool Replace(IShellEnvironment env, string file, XElement content, List<Tuple<string, string>> l, bool drill)
        {
            if (content == null)
                return false;
            bool result = false;

            string newvalue;
            foreach (XAttribute attribute in content.Attributes().ToArray())
            {
                if (Replace(attribute.Value, l, true, true, true, true, out newvalue))
                {
                    attribute.Value = newvalue;
                    result = true;
                }
            }

            // Only leaf elements get their Value rewritten, because setting Value on an element
            // with children replaces those children with text.
            if (!content.HasElements && Replace(content.Value, l, true, true, false, true, out newvalue))
            {
                content.Value = newvalue;
                result = true;
            }

            if (drill)
            {
                // For abacus.dat only the Cloud.ConnectivityProperties subtree is searched.
                // Element returns null when it is missing, and the null check at the top returns
                // false.
                if (file.EndsWith("abacus.dat"))
                {
                    result |= Replace(env, file, content.Element("Cloud.ConnectivityProperties"), l, true);
                }
                else if (file.EndsWith("datasource.obj"))
                {
                    // For datasource.obj only these three elements are rewritten, with no deeper
                    // descent. Metadata, MetaDataDefinition and InternalSchema must be present. A
                    // missing one throws out of Drill and ends the run through Execute's catch.
                    result |= Replace(env, file, content.Element("Metadata").Element("MetaDataDefinition"), l, false);
                    result |= Replace(env, file, content.Element("Metadata").Element("MetaDataDefinition").Element("TableSchema"), l, false);
                    result |= Replace(env, file, content.Element("InternalSchema").Element("TableSchema"), l, false);
                }
                else if (file.EndsWith("repository.dat"))
                {
                    // Children are passed an empty file name, so they follow the generic rule of
                    // descending into every element.
                    foreach (XElement element in content.Elements().ToArray())
                        result |= Replace(env, "", element, l, true);

                    int r = 0;
                    byte[] buffer = new byte[4096];

                    // Each CONTENT element holds BinHex-encoded XML. It is decoded, rewritten and,
                    // only if something changed, encoded back into the element's text.
                    foreach (XElement e in content.Descendants("CONTENT"))
                    {
                        // Any failure inside one CONTENT block is swallowed. That block is left as
                        // it was and the remaining blocks are still processed.
                        try
                        {
                            XElement ee = null;
                            using (MemoryStream input = new MemoryStream())
                            using (MemoryStream ms = new MemoryStream())
                            {
                                using (XmlTextReader reader = e.CreateXmlReader(ms))
                                {
                                    // ReadBinHex returns the number of bytes decoded into the
                                    // buffer and returns 0 once the content is used up.
                                    while ((r = reader.ReadBinHex(buffer, 0, 4096)) > 0)
                                    {
                                        input.Write(buffer, 0, r);
                                    }
                                    input.Flush();
                                    // Rewinds the stream so that Load parses the decoded bytes
                                    // from their start.
                                    input.Position = 0;
                                    ee = XElement.Load(input);
                                }
                            }

                            if (Replace(env, "", ee, l, true))
                            {
                                using (MemoryStream output = new MemoryStream())
                                {
                                    XmlTextWriter xmlWriter = output.CreateXmlWriter();
                                    ee.WriteTo(xmlWriter);
                                    xmlWriter.Flush();
                                    // Rewinds the serialized XML so it can be read back for
                                    // encoding.
                                    output.Position = 0;

                                    using (MemoryStream output2 = new MemoryStream())
                                    using (XmlTextWriter writer = output2.CreateXmlWriter())
                                    {
                                        // The bytes are BinHex-encoded as the text of a throwaway
                                        // "x" element, and its Value becomes the new text of
                                        // CONTENT.
                                        writer.WriteStartElement("x");
                                        while ((r = output.Read(buffer, 0, 4096)) > 0)
                                        {
                                            writer.WriteBinHex(buffer, 0, r);
                                        }
                                        writer.WriteEndElement();
                                        writer.Flush();
                                        output2.Position = 0;
                                        e.Value = XElement.Load(output2).Value;
                                        result = true;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                else foreach (XElement element in content.Elements().ToArray())
                    result |= Replace(env, file, element, l, true);
            }

            return result;
        }

        /// <summary>
        /// Loads one file by trying the encrypted, then the compressed, then the plain XML reader.
        /// It keeps the first result that is not null and remembers which reader produced it.
        /// aes.dat is skipped.
        /// </summary>
        void Drill(IShellEnvironment env, CFile file, List<Tuple<string, string>> l)
        {
            if (file.Name == "aes.dat")
                return;

            XElement content = null;

            filetypes filetype = filetypes.def;
            try {
                content = _psm.GetEncrypted(file);
                filetype = filetypes.encrypted;
            } catch {}

            // A reader that throws or returns null falls through to the next one. Only a failing
            // plain XML read reports an error, and that file is then left unchanged.
            if (content == null)
                try
                {
                    content = _psm.GetCompressed(file);
                    filetype = filetypes.compressed;
                }
                catch { }

            if (content == null)
                try
                {
                    content = _psm.GetXml(file);
                    filetype = filetypes.def;
                }
                catch
                {
                    env.Out.SetError(string.Format(ValidationErrors.ErrorReading, file.Name));
                }

            if (content != null)
            {
                // Only changed files are queued. They are keyed by file, so each one is saved once
                // with the setter that matches how it was read.
                if (Replace(env, file.Name, content, l, true))
                    env.RunCode(string.Format("converted: {0}", file.Name), () => { _converted[(int)filetype][file] = content; });
            }
        }

        /// <summary>
        /// Handles a folder's files before its subfolders, depth first. Execute passes the storage
        /// itself in as the root folder.
        /// </summary>
        void Drill(IShellEnvironment env, CFolder folder, List<Tuple<string, string>> l)
        {
            foreach (CFile file in folder.CFiles)
                Drill(env, file, l);
            foreach (CFolder f in folder.CFolders)
                Drill(env, f, l);
        }

        public ExecutionResult Execute(ExecutionMethod m, ExecutionArgs args)
        {
            try
            {
                string name = Path.GetFileNameWithoutExtension(File);
                string path = Path.GetDirectoryName(File);
                if (string.IsNullOrEmpty(path))
                    path = Environment.CurrentDirectory;
                // For "C:\p\a.psm" the target is "C:\p\a (converted).psm". Any old target is
                // deleted first, because File.Copy without overwrite throws when the destination
                // exists.
                string newfile = path + '\\' + name + " (converted).psm";

                if (System.IO.File.Exists(newfile))
                    System.IO.File.Delete(newfile);

                m.Command.Environment.RunCode(string.Format("creating target file ({0})", name),
                    () =>
                    {
                        System.IO.File.Copy(File, newfile);
                    });

                // The copy is opened only after it has been created, so the source file is never
                // modified.
                m.Command.Environment.RunCode("openning file",
                    () =>
                    {
                        _psm = new AESStorage(newfile);
                        _psm.Connect(false);
                    });

                // Pairs are tried in order and the first match wins. If prevPhysical is "a" and
                // newPhysical is "b", the value "a_a" becomes "b_b" through the doubled pair. If
                // the single pair came first, the prefix rule would give "b_a" instead.
                List<Tuple<string, string>> l = new List<Tuple<string, string>>();

                string newPhysical = StringTools.GetPhysicalName(New);
                string newPhysicalUpper = StringTools.GetPhysicalName(New.ToUpper());
                string prevPhysical = StringTools.GetPhysicalName(Prev);
                string prevPhysicalUpper = StringTools.GetPhysicalName(Prev.ToUpper());

                l.Add(new Tuple<string, string>(prevPhysical + "_" + prevPhysical, newPhysical + "_" + newPhysical));
                l.Add(new Tuple<string, string>(prevPhysicalUpper + "_" + prevPhysicalUpper, newPhysicalUpper + "_" + newPhysicalUpper));

                l.Add(new Tuple<string, string>(prevPhysical, newPhysical));
                l.Add(new Tuple<string, string>(prevPhysicalUpper, newPhysicalUpper));

                // The name as typed comes last, so the physical-name forms take priority whenever
                // both match.
                l.Add(new Tuple<string, string>(Prev, New));

                Drill(m.Command.Environment, _psm, l);

                // Files are written back by the type they were read as, and the storage is then
                // disconnected.
                m.Command.Environment.RunCode("saving file",
                    () =>
                    {
                        foreach (KeyValuePair<CFile, XElement> p in _converted[(int)filetypes.def])
                            _psm.SetXml(p.Key, p.Value);
                        foreach (KeyValuePair<CFile, XElement> p in _converted[(int)filetypes.compressed])
                            _psm.SetCompressed(p.Key, p.Value);
                        foreach (KeyValuePair<CFile, XElement> p in _converted[(int)filetypes.encrypted])
                            _psm.SetEncrypted(p.Key, p.Value);
                        _psm.Disconnect(false, true);
                    });
            }
            catch (Exception ex)
            {
                // Any exception that reaches this point becomes an error result carrying its
                // message.
                return ExecutionResult.CreateError(ex.Message);
            }
            finally
            {
                // _psm is disposed and cleared on both the success path and the error path.
                if (_psm != null)
                {
                    _psm.Dispose();
                    _psm = null;
                }
            }

            return ExecutionResult.CreateValid();
        }
    }
}
