using System.IO;
using BRITEVEX.Arena;
using BRITEVEX.Shared.Settings;
using Communicator.Core;
using Core.Settings;
using Xunit;

namespace Game.Tests.Arena
{
    public class SettingsStorageTests
    {
        private static AppSettings Open(DiskDirectory directory)
        {
            return new AppSettings(new ApplicationSettingsProvider(new FilePerKeyValueStorage(directory, new JsonObjectSerializer())),
                new ApplicationSecureSettingsProvider(new SecuredStorageStub()));
        }

        [Fact]
        public void SettingsWrittenInOneLaunchAreThereInTheNextAndClearedTogether()
        {
            var directory = new DiskDirectory(Path.Combine(Path.GetTempPath(), "arena-settings-" + Path.GetRandomFileName()));
            try
            {
                var first = Open(directory);
                first.LaunchCount.Value++;
                first.CurrentServerUrl.Value = "http://127.0.0.1:17014/config/Prod.yml";
                first.LastLoginType.Value = LoginMode.Facebook;

                var next = Open(directory);
                Assert.Equal(1, next.LaunchCount.Value);
                Assert.Equal("http://127.0.0.1:17014/config/Prod.yml", next.CurrentServerUrl.Value);
                Assert.Equal(LoginMode.Facebook, next.LastLoginType.Value);

                var storage = new FilePerKeyValueStorage(directory, new JsonObjectSerializer());
                Assert.Contains("LaunchCount", storage.GetAllKeys());
                storage.Clear();
                Assert.Equal(0, Open(directory).LaunchCount.Value);
                Assert.Equal(LoginMode.Facebook, new SecuredStorageStub().Get("LastLoginType", LoginMode.Facebook));
            }
            finally
            {
                if (directory.Exists)
                    Directory.Delete(directory.Path, true);
            }
        }
    }
}
