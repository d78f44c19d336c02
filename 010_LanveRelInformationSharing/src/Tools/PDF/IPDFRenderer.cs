/*
 * Internal contract turning one element of type TYPE into a rendered object.
 */
namespace LanveRel.InformationSharing.Tools.PDF
{
        interface IPDFRenderer<TYPE>
        {
            object Render(TYPE element);
        }   
}
