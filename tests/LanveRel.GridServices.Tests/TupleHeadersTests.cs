using System.Collections;
using LanveRel.GridServices.Serialization;
using Xunit;

namespace LanveRel.GridServices.Tests
{
    // Tuple headers: the sizes of the matrix's tuple headers are saved by key and read back.
    public class TupleHeadersTests
    {
        [Fact]
        public void Header_sizes_round_trip_by_key()
        {
            var sizes = new Hashtable { { "[Year].[2020]", 3 }, { "[Year].[2021]", 12 } };

            string xml = new TupleHeaderTableWriter(sizes).Serialize();
            var reader = new TupleHeaderTableReader();
            reader.CreateObject(xml);

            Assert.Equal(2, reader.Headers.Count);
            Assert.Equal(12, reader.Headers["[Year].[2021]"]);
        }
    }
}
