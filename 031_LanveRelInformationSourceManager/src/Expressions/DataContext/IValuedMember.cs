/*
 * Member that carries one read-write Value typed as object.
 */
namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    public interface IValuedMember
    {
        object Value { get; set; }
    }
}
