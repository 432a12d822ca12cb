using System.IO;
using System.Linq;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Xunit;

namespace Torritix.OutOfBand.Tests
{
    public class StorageTests
    {
        [Fact]
        public void StorageOpensAndInitialisesAFreshStore()
        {
            string store = TestRegistry.Standalone("d1.sdf");
            DataValidation validation = new DataValidation();
            validation.SetSqlCEConnection();
            Assert.True(validation.IsDBConnStringSet());

            Storage storage = new Storage(true);
            using (TorritixAMTPlugin dc = storage.CreateDataContext())
            {
                Assert.True(storage.InitSuccessful);
                Assert.Empty(dc.Torritix_OOBTasks.ToList());
            }
            Assert.True(File.Exists(store));
        }

        [Fact]
        public void CredentialsAreStoredProtectedAndReadBack()
        {
            TestRegistry.Standalone("d2.sdf");
            DataValidation validation = new DataValidation();
            validation.SetSqlCEConnection();
            Assert.False(validation.IsAvailableSystemConnectioninfo());

            Storage storage = new Storage(true);
            Assert.True(storage.SetCredentials("admin", "P@ssw0rd", "DOMAIN\\user", "W1nPass"));

            var connection = new Storage(true).GetConnection();
            Assert.Equal("admin", connection.Username);
            Assert.Equal("P@ssw0rd", connection.Password);
            Assert.NotEqual("P@ssw0rd", connection.PasswordEncrypted);
            Assert.Equal("DOMAIN\\user", connection.WinUsername);
            Assert.Equal("W1nPass", connection.WinPassword);
            Assert.True(connection.Tls);
            Assert.True(validation.IsAvailableSystemConnectioninfo());
        }
    }
}
