using OBRELIA.Obdario.CrashRemote;
using Xunit;

namespace InterfacePlatineTerminal.Tests
{
    public class Cs3ProtocolTests
    {
        [Fact]
        public void LogEntryHasNextWhileEntriesRemain()
        {
            Assert.True(Cs3Protocol.ParseCs3LogEntry("N:3;D:3C;C:100000;RTS:5;").HasNext);
            var last = Cs3Protocol.ParseCs3LogEntry("N:0;D:3C;C:100000;RTS:5;");
            Assert.False(last.HasNext);
            Assert.Equal(new System.DateTime(2000, 1, 1, 0, 1, 0), last.Date);
        }
    }
}
