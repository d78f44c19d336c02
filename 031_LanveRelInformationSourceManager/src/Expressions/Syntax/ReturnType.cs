/*
 * Result types: Invalid 0 and Number 1, then DateTime 2 through Generic 5.
 */
namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
    public enum ReturnType { Invalid = 0, Number = 1, DateTime, Boolean, Text, Generic }
}
