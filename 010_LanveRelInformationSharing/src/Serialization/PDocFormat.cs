/*
 * Document formats, byte-coded 1 to 3: OLD_ZIP, OLD_XML and Storage.
 */
namespace LanveRel.InformationSharing.Serialization
{
    public enum PDocFormat : byte
    {
        OLD_ZIP = 1,
        OLD_XML = 2,
        Storage = 3,
    }
}
