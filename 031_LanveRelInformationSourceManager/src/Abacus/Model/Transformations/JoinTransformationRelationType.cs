
/*
 * Its only member, FromTo, is 1, so default value 0 names no member.
 */
namespace LanveRel.InformationSourceManager.Abacus.Model.Transformations
{
    public enum JoinTransformationRelationType { FromTo = 1 }
}
