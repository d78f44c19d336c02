/*
 * Renames a data source directly in the given project file, following the same load, rewrite and
 * save sequence as ChangeDatasource but without making a copy. Execute opens the file as
 * AESStorage and builds the old/new pairs. Drill visits every file, reads it as encrypted,
 * compressed or plain XML, and passes it to _Replace. _Replace rewrites attributes with all match
 * rules but changes leaf text only on an exact or prefix match. It descends through every element
 * and decodes the BinHex CONTENT blocks of repository.dat. Changed files are collected per load
 * type in _converted and written back before the storage is disconnected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceProcess;
using System.Xml;
using System.Xml.Linq;
using Prism.Runtime.AES.Serialization;
using Prism.Shell.Execution;
using Prism.Runtime.Common.Serialization.Compound;
using Prism.Shell.Parameters;
using Prism.Runtime.Base.Tools;
using Prism.Shell.Resources;
using System.Linq;
using Prism.Runtime.Common.Resources;

namespace Prism.Shell.Commands.Psm
{
    /// <summary>
    /// Renames a data source inside a project file in place.
    /// </summary>
    public class Replace : IMethodBody
    {
        /// <summary>
        /// Storage opened on File itself. It is valid only inside Execute, which disposes and
        /// clears it.
        /// </summary>
        AESStorage _psm;
        /// <summary>
        /// One map of changed XML per filetypes value, indexed by casting the enum to int.
        /// </summary>
        Dictionary<CFile, XElement>[] _converted = new Dictionary<CFile, XElement>[] { new Dictionary<CFile, XElement>(), new Dictionary<CFile, XElement>(), new Dictionary<CFile, XElement>() };
        enum filetypes { def, encrypted, compressed };

        public string File { get; set; }
        public string Prev { get; set; }
        public string New { get; set; }

        /// <summary>
        /// Returns true if anything in the element's subtree changed. Unlike the ChangeDatasource
        /// version, there are no special cases for abacus.dat or datasource.obj, so every file
        /// apart from repository.dat is searched through all of its child elements.
        /// </summary>
        bool _Replace(IShellEnvironment env, string file, XElement content, List<Tuple<string, string>> l, bool drill)
        {
            if (content == null)
                return false;
            bool result = false;

            string newvalue;
            foreach (XAttribute attribute in content.Attributes().ToArray())
            {
                if (ChangeDatasource.Replace(attribute.Value, l, true, true, true, true, out newvalue))
                {
                    attribute.Value = newvalue;
                    result = true;
                }
            }

            // Leaf text changes only on an exact or prefix match. With pair ("a","b"), "ab"
            // becomes "bb", while "xa" and "xay" stay unchanged.
            if (!content.HasElements && ChangeDatasource.Replace(content.Value, l, true, true, false, false, out newvalue))
            {
                content.Value = newvalue;
                result = true;
            }

            if (drill)
            {
                // For repository.dat the child elements are searched first with an empty file
                // name, then the CONTENT blocks are decoded.
                if (file.EndsWith("repository.dat"))
                {
                    foreach (XElement element in content.Elements().ToArray())
                        result |= _Replace(env, "", element, l, true);

                    int r = 0;
                    byte[] buffer = new byte[4096];

                    // Each CONTENT element holds BinHex-encoded XML that is decoded, rewritten
                    // and, only if changed, encoded back into the element's text.
                    foreach (XElement e in content.Descendants("CONTENT"))
                    {
                        // Any failure inside one CONTENT block is swallowed, so that block keeps
                        // its old text and the loop moves on.
                        try
                        {
                            XElement ee = null;
                            using (MemoryStream input = new MemoryStream())
                            using (MemoryStream ms = new MemoryStream())
                            {
                                using (XmlTextReader reader = e.CreateXmlReader(ms))
                                {
                                    while ((r = reader.ReadBinHex(buffer, 0, 4096)) > 0)
                                    {
                                        input.Write(buffer, 0, r);
                                    }
                                    input.Flush();
                                    input.Position = 0;
                                    ee = XElement.Load(input);
                                }
                            }

                            if (_Replace(env, "", ee, l, true))
                            {
                                using (MemoryStream output = new MemoryStream())
                                {
                                    XmlTextWriter xmlWriter = output.CreateXmlWriter();
                                    ee.WriteTo(xmlWriter);
                                    xmlWriter.Flush();
                                    output.Position = 0;

                                    using (MemoryStream output2 = new MemoryStream())
                                    using (XmlTextWriter writer = output2.CreateXmlWriter())
                                    {
                                        // The rewritten bytes are BinHex-encoded inside a
                                        // throwaway "x" element, and its Value is copied into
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
                    result |= _Replace(env, file, element, l, true);
            }

            return result;
        }

        /// <summary>
        /// Tries the encrypted, compressed and plain XML readers in turn, keeping the first result
        /// that is not null along with its type. aes.dat is skipped.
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

            // A reader that throws or returns null falls through to the next. Only a failing plain
            // XML read reports an error.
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
                // Only files that changed are queued for saving, once per file.
                if (_Replace(env, file.Name, content, l, true))
                    env.RunCode(string.Format("converted: {0}", file.Name), () => { _converted[(int)filetype][file] = content; });
            }
        }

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
                // Opens the original file, so every change is written into it.
                m.Command.Environment.RunCode("openning file",
                    () =>
                    {
                        _psm = new AESStorage(File);
                        _psm.Connect(false);
                    });

                List<Tuple<string, string>> l = new List<Tuple<string, string>>();

                string newPhysical = StringTools.GetPhysicalName(New);
                string newPhysicalUpper = StringTools.GetPhysicalName(New.ToUpper());
                string prevPhysical = StringTools.GetPhysicalName(Prev);
                string prevPhysicalUpper = StringTools.GetPhysicalName(Prev.ToUpper());

                // Doubled names such as "a_a" are tried before single ones. Otherwise the prefix
                // rule would rewrite only their first half.
                l.Add(new Tuple<string, string>(prevPhysical + "_" + prevPhysical, newPhysical + "_" + newPhysical));
                l.Add(new Tuple<string, string>(prevPhysicalUpper + "_" + prevPhysicalUpper, newPhysicalUpper + "_" + newPhysicalUpper));

                // Upper-case physical names are tried before lower-case ones here, the reverse of
                // ChangeDatasource. This matters only when both forms match the same value, since
                // the first matching pair wins.
                l.Add(new Tuple<string, string>(prevPhysicalUpper, newPhysicalUpper));
                l.Add(new Tuple<string, string>(prevPhysical, newPhysical));

                l.Add(new Tuple<string, string>(Prev, New));

                Drill(m.Command.Environment, _psm, l);

                // Each changed file is saved with the setter that matches how it was read, and the
                // storage is then disconnected.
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
