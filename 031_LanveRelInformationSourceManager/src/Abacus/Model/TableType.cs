/*
 * Table kinds: Base is 0, Custom 1 and Shared 2.
 */
namespace LanveRel.InformationSourceManager.Abacus.Model
{
    public enum TableType { Base, Custom, Shared }
}
