using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImportantMail.Tests
{
    /// <summary>
    /// Every test runs in one collection: the add-in keeps its module, log and skins in statics.
    /// HOME and the application data folder come from test.runsettings; they are emptied once.
    /// </summary>
    [CollectionDefinition("Add-in")]
    public class AddinCollection : ICollectionFixture<AddinFixture>
    {
    }

    public class AddinFixture
    {
        public AddinFixture()
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            if (!home.StartsWith("/tmp/importantmail-tests"))
                throw new InvalidOperationException("run the tests with test.runsettings");
            if (Directory.Exists(home))
                Directory.Delete(home, true);
            Directory.CreateDirectory(home);
            // The help viewer and link opener stand-ins, as the start command puts them on PATH.
            string bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/bin"));
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
        }
    }
}
