/*
 * Byte-sized tags None, ToString and IRepository, valued 0, 1 and 2.
 */
namespace LanveRel.IntelliAppServices.Parameters
{
    public enum IntelliValueSerializationType : byte
    {
        None = 0x00000000,
        ToString,
        IRepository
    }
}
