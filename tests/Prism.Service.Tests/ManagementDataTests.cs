/*
 * Checks that each fault type puts the folder path or user name it was built with into its
 * Message.
 */
using Prism.Service.Management;
using Xunit;

namespace Prism.Service.Tests
{
    public class ManagementDataTests
    {
        [Fact]
        public void FaultsNameTheFolderOrUser()
        {
            Assert.Contains("Sales/2024", new InvalidFolderFault("Sales/2024").Message);
            Assert.Contains("bob", new InvalidRightsFault("bob").Message);
            Assert.Contains("bob", new InvalidCredentialFault("bob").Message);
        }
    }
}
