using System;
using System.Xml;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.Serialization.CopyData
{
    // Clipboard writers and readers named by [AttachCopyDataWriter]/[AttachCopyDataReader] on
    // SheetDocument and QuestionDocument. AESClipboard creates them by type name, calls Write with
    // the copied data, and CreateObject with the paste target's environment as first parameter.
    // Each copy/paste runs in its own serialization session, as SheetDocument's duplication does.

    public class SheetCopyWriter : IWriter
    {
        public void Write(object o, XmlTextWriter writer)
        {
            ((SheetCopyData)o).Serialize(Guid.NewGuid().ToString(), writer);
        }
    }

    public class SheetCopyReader : IReader
    {
        public object CreateObject(XmlTextReader reader, params object[] parameters)
        {
            return new SheetCopyData(Guid.NewGuid().ToString(), (Prism.Runtime.AES.Host.Environment)parameters[0], reader);
        }
    }

    public class QuestionCopyWriter : IWriter
    {
        public void Write(object o, XmlTextWriter writer)
        {
            ((QuestionCopyData)o).Serialize(Guid.NewGuid().ToString(), writer);
        }
    }

    public class QuestionCopyReader : IReader
    {
        public object CreateObject(XmlTextReader reader, params object[] parameters)
        {
            return new QuestionCopyData(Guid.NewGuid().ToString(), (Prism.Runtime.AES.Host.Environment)parameters[0], reader);
        }
    }
}
