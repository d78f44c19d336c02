using System;
using Prism.Runtime.Base.Exceptions;
using Prism.StudioModel;
using Xunit;

namespace Prism.StudioModel.Tests
{
    public class StudioModelTests
    {
        // The wrappers' dispose check: members of a disposed model fail with ObjectDisposedException.
        sealed class Model : ModelBase
        {
            public void Use() { VerifyNotDisposed(); }
        }

        [Fact]
        public void DisposedModelRefusesUse()
        {
            var model = new Model();
            model.Use();
            model.Dispose();
            Assert.True(model.IsDisposed);
            Assert.Equal("Model", Assert.Throws<ObjectDisposedException>(() => model.Use()).ObjectName);
        }

        // CSV export settings: comma and the platform line end by default; a separator can't be empty.
        [Fact]
        public void CsvSettingsDefaultsAndEmptySeparator()
        {
            var s = new CSVSettings();
            Assert.Equal(",", s.ColumnSeparator);
            Assert.Equal(Environment.NewLine, s.RowSeparator);
            Assert.True(s.WriteMetadata && s.WriteMaskedValues);
            Assert.ThrowsAny<PrismNullArgumentException>(() => new CSVSettings(false, "", "\n"));
            Assert.ThrowsAny<Exception>(() => s.RowSeparator = null);
        }
    }
}
