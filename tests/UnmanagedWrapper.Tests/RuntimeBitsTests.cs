using UnmanagedWrapper;
using Xunit;

// Everything else in UnmanagedWrapper calls the native column-file writer library, which is
// not part of the repository; only the bitness report runs without it.
public class RuntimeBitsTests
{
    [Fact]
    public void ReportsSixtyFourBitsWhateverTheProcess()
    {
        Assert.Equal(64, RuntimeBits.GetBits());
    }
}
