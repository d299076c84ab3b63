using System.IO;
using Xunit;

namespace PWDO_TCI.Tests
{
    public class AddinTests
    {
        [Fact]
        public void SecondInstanceReplacesKeepsOrDropsTheDescription()
        {
            using (TestFrame t = new TestFrame())
            {
                Assert.Contains("1  <PLC1, TCI Communication>TCI Communication", t.Run("reload /TCI=" + TestFrame.TpfFile(TestFrame.TPF), "add", "list"));

                string missing = Path.Combine(Path.GetTempPath(), "missing.tpf");
                string output = t.Run("reload /TCI=" + missing, "list");
                Assert.Contains("MESSAGE PACTware: TPF-File <" + missing + "> does not exist!", output);
                Assert.Contains("1  <PLC1, TCI Communication>", output);

                Assert.Contains("1  <PLC2, TCI Communication>", t.Run("reload /TCI=" + TestFrame.TpfFile(TestFrame.TPF.Replace("PLC1", "PLC2")), "list"));

                output = t.Run("reload", "list", "connect");
                Assert.Contains("MESSAGE PACTware: No TPF-File passed from Engineering Tool. TCI support will be disabled!", output);
                Assert.Contains("1  <TCI Communication>TCI Communication", output);
                Assert.Contains("ERROR: Connection is not possible. There is no TCI communication object available!", output);
                Assert.Null(t.Frame.Addin.TPFDescription);
            }
        }
    }
}
