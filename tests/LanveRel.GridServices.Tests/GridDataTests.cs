/*
 * Checks how GridData keeps attached adapters in step with its data. Attaching marks an adapter
 * empty, and ClearData calls Clear on an attached adapter and marks it empty again. Once the
 * adapter is removed, ClearData no longer reaches it.
 */
using System.Collections;
using LanveRel.GridServices;
using Xunit;

namespace LanveRel.GridServices.Tests
{
    // Grid data for adapters: an attached adapter is marked empty and is cleared with the data.
    public class GridDataTests
    {
        private class CountingAdapter : IGridDataAdapter
        {
            /// <summary>
            /// Counts Clear calls so the test can tell whether ClearData reached this adapter.
            /// </summary>
            public int Clears;
            public bool IsEmpty { get; set; }
            public void PopulateFromMatrix() { }
            public void OnNewRecord(GridTuple tuple, ArrayList values) { }
            public void OnNewColumn(GridTuple tuple) { }
            public void Clear() { Clears++; }
        }

        [Fact]
        public void Clearing_the_data_clears_every_attached_adapter()
        {
            var data = new GridData("grid-1");
            var adapter = new CountingAdapter();

            data.AttachNewAdapter(adapter);
            Assert.True(adapter.IsEmpty);

            // IsEmpty is reset to false so that the next assert proves ClearData sets it to true
            // again.
            adapter.IsEmpty = false;
            data.ClearData();
            Assert.Equal(1, adapter.Clears);
            Assert.True(adapter.IsEmpty);

            data.RemoveDataAdapter(adapter);
            data.ClearData();
            Assert.Equal(1, adapter.Clears);
            Assert.False(data.IncludeEmptyValues);
        }
    }
}
