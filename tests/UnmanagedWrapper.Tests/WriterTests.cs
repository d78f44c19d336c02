using System;
using UnmanagedWrapper;
using Xunit;

// The precision check runs before anything native is opened, so it runs without the native
// column-file writer library.
public class WriterTests
{
    [Fact]
    public void DecimalWriter_RefusesPrecisionOverEighteen()
    {
        var e = Assert.Throws<Exception>(() => new ManagedDecimalWriter("amount.bat", false, 0, 20, 2));
        Assert.Equal("Precision over 18 not supported.", e.Message);
    }
}
