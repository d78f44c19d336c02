/*
 * Exercises the machine-bound licence store through its shared singleton. Each test starts from a
 * reset and refreshed state and resets again on dispose, so the tests depend on that instance
 * being cleared between them. A licence built as XML is set decrypted, saved to the licence file
 * and read back through the encrypted path. A file encrypted for another machine's id must then
 * read as unlicensed. A last timestamp set in the future must be judged invalid.
 */
using System;
using System.Globalization;
using System.IO;
using Prism.Licensing;
using Prism.Runtime.Base.Oxygen;
using Xunit;

namespace Prism.Licensing.Tests
{
    /// <summary>
    /// The licence store as its callers (Oxygen, the installer) use it: file on disk, machine-bound.
    /// </summary>
    public class LicenseManagementTests : IDisposable
    {
        /// <summary>
        /// Builds the licence XML the store parses; Machine must equal the store's MachineID for
        /// TrySetDecripted to accept it, and LastTimestamp is emitted only when one is given.
        /// </summary>
        private static string LicenceXml(string machine, string lastTimestamp = null)
        {
            return "<License><Licence>L1</Licence><LicenseType>false</LicenseType><Customer>C1</Customer>" +
                   "<Machine>" + machine + "</Machine><User><Email>user@example.com</Email></User>" +
                   (lastTimestamp == null ? "" : "<LastTimestamp>" + lastTimestamp + "</LastTimestamp>") + "</License>";
        }

        /// <summary>
        /// xUnit builds a new instance for every test, so this reset and refresh runs before each
        /// one.
        /// </summary>
        public LicenseManagementTests()
        {
            LicenseManagement.Instance.ResetLicense();
            LicenseManagement.RefreshLicense();
        }

        public void Dispose()
        {
            LicenseManagement.Instance.ResetLicense();
        }

        [Fact]
        public void MissingLicenceFileReadsAsNotLicensed()
        {
            // After a reset there is no licence file, so the store reads as unlicensed with an
            // empty encrypted text.
            Assert.False(File.Exists(LicenseManagement.LicenceFile));
            Assert.False(LicenseManagement.Instance.HasLicense);
            Assert.Equal(string.Empty, LicenseManagement.Instance.EncreiptedLicense);
            // Saving with no licence loaded is expected to throw DecryptionException.
            Assert.Throws<Exceptions.DecryptionException>(() => LicenseManagement.Instance.Save());
        }

        [Fact]
        public void SavedLicenceReadsBackAndForeignFileDoesNot()
        {
            var licensing = LicenseManagement.Instance;
            Assert.True(licensing.TrySetDecripted(LicenceXml(licensing.MachineID), true));
            licensing.Save();

            // Reading the saved file back through SetEncrepted shows the written text decrypts
            // with this machine's id.
            licensing.SetEncrepted(File.ReadAllText(LicenseManagement.LicenceFile));
            Assert.True(licensing.HasLicense);
            Assert.Equal("user@example.com", licensing.Email);
            Assert.False(licensing.IsTrial);

            // a licence made for another machine, encrypted with that machine's id
            File.WriteAllText(LicenseManagement.LicenceFile, Encripter.Encrypt(LicenceXml("OTHER-MACHINE"), "OTHER-MACHINE"));
            // A file encrypted with a foreign id sets no licence, while the decrypted path with a
            // foreign Machine throws instead of returning false.
            licensing.SetEncrepted(File.ReadAllText(LicenseManagement.LicenceFile));
            Assert.False(licensing.HasLicense);
            Assert.Throws<Exceptions.MachineIdMismatchException>(() => licensing.TrySetDecripted(LicenceXml("OTHER-MACHINE"), true));
        }

        [Fact]
        public void ClockRolledBackMarksTimestampInvalid()
        {
            var licensing = LicenseManagement.Instance;
            // Invariant culture keeps the timestamp text independent of the test machine's
            // regional settings.
            string inTwoDays = DateTime.Now.AddDays(2).ToString(CultureInfo.InvariantCulture);
            Assert.True(licensing.TrySetDecripted(LicenceXml(licensing.MachineID, inTwoDays), true));

            // The stored last timestamp lies two days after now, as if the clock had been set
            // back, so the check is expected to clear IslicenseTimeStampValid.
            licensing.CheckAndSetLastTimeStamp();

            Assert.False(licensing.IslicenseTimeStampValid);
        }
    }
}
