/*
 * Defines two update kinds, Base and Extended, fixed at 0 and 1.
 */
namespace ValvaRo.properites
{
    public enum UpdateType
    {
        Base=0,
        Extended=1
    }
}
