using System;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// The values are bit flags and can be combined, for example Deep | WithDateTimeInformation is
    /// 0x6.
    /// </summary>
    [Flags]
    public enum SerializationType
    {
        Shallow = 0x1, // Exclude subordinate objects where ommission does not alter content deterministically.
        Deep = 0x2, // Include all subordinate objects regardless of their effect on content.
        WithDateTimeInformation = 0x4, // Include date-time information in serialized objects.
		// Other names callers use.
		Storage = 0x8,
		Node = 0x10,
		CompleteDescription = 0x20,
		Xml = 0x40,
		ToStream = 0x80,
		ApplicationItem = 0x100,
		ForSerializeSaveSerialization = 0x200,
		Definition = 0x400,
		DatasourceDefinition = 0x800,
		Datasource = 0x1000,
		Data = 0x2000,
		RepositoryWriter = 0x4000,
		CopyLocation = 0x8000,
		Normal = Shallow,
		Declaration = 0x10000, // the whole definition of the objects written, as their readers read it back
		Changed = Shallow,
		All = Deep,
		Full = Deep,
		Extended = Deep,
		Document = Xml,
		Layout = Xml,
		Templated = Xml,
		Net = ToStream,
		ThinClient = ToStream,
		ClientToServer = ToStream,
		Server = Storage,
		ServerState = Storage,
		Database = Storage,
		LINK = Node

    }
}
