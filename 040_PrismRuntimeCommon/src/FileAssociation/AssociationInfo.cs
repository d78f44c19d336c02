using Microsoft.Win32;

namespace Prism.Runtime.Common.FileAssociation
{
    /// <summary>
    /// An extension key under HKEY_CLASSES_ROOT (".ext") whose default value names the ProgID.
    /// </summary>
    internal class FileAssociationInfo
    {
        private readonly RegistryWrapper _registry = new RegistryWrapper();

        public FileAssociationInfo(string extension)
        {
            Extension = extension.StartsWith(".") ? extension : "." + extension;
        }

        public string Extension { get; private set; }

        public bool Exists
        {
            get
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(Extension))
                    return key != null;
            }
        }

        public string ProgID
        {
            get { return _registry.Read(Extension, string.Empty) as string; }
            set { _registry.Write(Extension, string.Empty, value); }
        }

        public void Create(string progId)
        {
            if (Exists)
                throw new RegistryException("Extension already exists: " + Extension);
            _registry.Write(Extension, string.Empty, progId);
        }
    }

    /// <summary>
    /// A ProgID key under HKEY_CLASSES_ROOT holding shell\&lt;verb&gt;\command entries.
    /// </summary>
    internal class ProgramAssociationInfo
    {
        private readonly RegistryWrapper _registry = new RegistryWrapper();

        public ProgramAssociationInfo(string progId)
        {
            ProgID = progId;
        }

        public string ProgID { get; private set; }

        public bool Exists
        {
            get
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ProgID))
                    return key != null;
            }
        }

        public void Create()
        {
            if (Exists)
                throw new RegistryException("Program already exists: " + ProgID);
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(ProgID)) { }
        }

        public void AddVerb(ProgramVerb verb)
        {
            if (!Exists)
                throw new RegistryException("Program does not exist: " + ProgID);
            _registry.Write(ProgID + "\\shell\\" + verb.Name + "\\command", string.Empty, verb.Command);
        }
    }

    /// <summary>A shell verb ("open") and the command line it runs.</summary>
    internal class ProgramVerb
    {
        public ProgramVerb(string name, string command)
        {
            Name = name;
            Command = command;
        }

        public string Name { get; private set; }

        public string Command { get; private set; }
    }
}
