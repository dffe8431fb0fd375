/*
 * Calls Netduino.Program.Main directly and checks that at least 49 seconds pass before it returns.
 */
using System.Diagnostics;
using Xunit;

namespace Tests
{
    public class NetduinoTests
    {
        [Fact]
        public void MainRunsAboutFiftySecondsThenReturns()
        {
            Stopwatch watch = Stopwatch.StartNew();
            Netduino.Program.Main();
            Assert.True(watch.Elapsed.TotalSeconds >= 49, "Main returned after " + watch.Elapsed);
        }
    }
}
