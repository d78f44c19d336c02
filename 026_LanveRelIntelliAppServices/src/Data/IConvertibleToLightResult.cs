/*
 * Declares a covariant conversion of an implementing object into a TLightResult value.
 */
namespace LanveRel.IntelliAppServices.Data
{
    public interface IConvertibleToLightResult<out TLightResult>
    {
        TLightResult GetLightResult();
    }
}
