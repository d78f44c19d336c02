/*
 * Three minification options; the default (zero) value is None.
 */
namespace Prism.Web
{ 
    public enum MinificationUsage
    {
        None,
        Release,
        All
    }
}
