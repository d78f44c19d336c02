/*
 * Declares a class with no members beyond an empty public parameterless constructor.
 */
namespace Prism.Applications.Desktop.Common.Spaces
{
    public  class SpacesSecurity
    {
        public SpacesSecurity()
        {
        }
    }
}
