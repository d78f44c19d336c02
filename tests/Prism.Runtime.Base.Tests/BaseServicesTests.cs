/*
 * Checks that a JSON array read into a dynamic object keeps its null item at the same index, and
 * its length of three, after being written back to JSON and read again.
 */
using System.Dynamic;
using Newtonsoft.Json;
using Xunit;

namespace PrismRuntimeBaseTests
{
    [Collection("Base")]
    public class BaseServicesTests
    {
        [Fact]
        public void DynamicArray_NullItemsKeepTheirPlace_ThroughJson()
        {
            dynamic d = JsonExtensions.JsonToDynamic("{\"l\":[1,null,3]}");
            dynamic again = JsonExtensions.JsonToDynamic(((dobject)d).ToJson());
            Assert.Equal(3, ((darray)again.l).Count);
            Assert.Null(((darray)again.l)[1]);
            Assert.Equal(3L, (long)((darray)again.l)[2]);
        }
    }
}
