/*
 * Checks two canvas binding converters. `ConvertBack` on `DoubleConverter` must undo `Convert`,
 * and `GenericConverter` must turn a null input into the target type's default in both directions.
 */
using System.Globalization;
using Xunit;

namespace Prism.Dravovex.Tests
{
    // Value converters used by the canvas bindings (DoubleConverter, GenericConverter).
    public class CanvasConverters
    {
        [Fact]
        public void DoubleConverterConvertsBackToTheSourceValue()
        {
            var converter = new DoubleConverter(2, 3) { Denominator = 2 };

            // With factors 2 and 3 and denominator 2, converting 4.0 gives 9.0, and converting 9.0
            // back gives 4.0. The last argument compares to six decimal places.
            Assert.Equal(9.0, (double)converter.Convert(4.0, typeof(double), null, CultureInfo.InvariantCulture), 6);
            Assert.Equal(4.0, (double)converter.ConvertBack(9.0, typeof(double), null, CultureInfo.InvariantCulture), 6);
        }

        [Fact]
        public void GenericConverterPassesNullOnAsDefaultValue()
        {
            var converter = new GenericConverter<bool, int>(args => args.Value ? 1 : 0, args => args.Value != 0);

            // The null input gives 0 for int here, and false for bool below.
            Assert.Equal(0, converter.Convert(null, typeof(int), null, CultureInfo.InvariantCulture));
            Assert.Equal(false, converter.ConvertBack(null, typeof(bool), null, CultureInfo.InvariantCulture));
        }
    }
}
