using System.Diagnostics;
using P2pQueue;
using Xunit;

public class WinCeTests
{
    [Fact]
    public void MessageWrittenByOneP2PQHandleIsReadByAnother()
    {
        uint writer = P2PQ.CreatePdoQ("WinCeTestsQ", 64, false);
        uint reader = P2PQ.CreatePdoQ("WinCeTestsQ", 64, true);
        try
        {
            Assert.True(P2PQ.WritePdoQ(writer, new PdoQmsg(0x2B9) { MDL = 0x01020304, MDH = 7 }, 0));
            PdoQmsg msg = new PdoQmsg();
            Assert.True(P2PQ.ReadPdoQ(reader, msg, 1000));
            Assert.Equal(new uint[] { 0x2B9, 0x01020304, 7 }, new uint[] { msg.cmd, msg.MDL, msg.MDH });

            Stopwatch watch = Stopwatch.StartNew();
            Assert.False(P2PQ.ReadPdoQ(reader, msg, 300));
            Assert.InRange(watch.ElapsedMilliseconds, 290, 2000);
        }
        finally
        {
            P2PQ.Close(writer);
            P2PQ.Close(reader);
        }
    }
}
