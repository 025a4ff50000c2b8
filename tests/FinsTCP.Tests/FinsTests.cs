using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using FinsCom;
using FinsPlc;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FinsTCP.Tests
{
    /// <summary>
    /// The FINS/UDP link as the caller runs it: settings, GetInstance, the five events, Connect to the PLC stand-in over FINS/UDP.
    /// </summary>
    public class FinsLink : IDisposable
    {
        public const int PlcPort = 19600;
        public readonly Plc Plc = new Plc(TextWriter.Null);
        public readonly IFins Fins;
        public readonly bool Connected;
        public readonly BlockingCollection<(string Name, WaferInfoArgs Args)> Events = new BlockingCollection<(string, WaferInfoArgs)>();

        public FinsLink()
        {
            // The tests treat the words from D600 on as a byte block: byte 2n is the low byte of
            // D(600+n) and byte 2n+1 its high byte. So 0x0100 in D602 sets byte 5 and leaves byte
            // 4 zero.
            Plc.Write(602, 0x0100);     // byte 5 (EL valid) set
            Plc.Start(PlcPort);
            FinsCom.Fins.FinsSettings = new FinsSettings { NetWorkType = NetWorkType.Udp };
            Fins = FinsCom.Fins.GetInstance(1, 1);
            Fins.Failure_Callback += (s, e) => Events.Add(("Failure", e));
            Fins.Trig_Callback_HalmData += (s, e) => Events.Add(("HalmData", e));
            Fins.Trig_Callback_ELCamera += (s, e) => Events.Add(("ELCamera", e));
            Fins.Trig_Callback_Handle += (s, e) => Events.Add(("Handle", e));
            Fins.Trig_Callback_HalmBIN += (s, e) => Events.Add(("HalmBIN", e));
            Connected = Fins.Connect("127.0.0.1", PlcPort, "127.0.0.1", 0);
        }

        /// <summary>
        /// Wait.For takes and drops every event of another name that arrives before the match.
        /// </summary>
        public WaferInfoArgs Next(string name)
        {
            return Wait.For(Events, e => e.Name == name).Args;
        }

        public void Dispose()
        {
            Fins.Close();
            Plc.Stop();
        }
    }

    public class FinsTests : IClassFixture<FinsLink>
    {
        private readonly FinsLink _link;

        public FinsTests(FinsLink link)
        {
            _link = link;
            // The fixture and its queue outlive each test, so events left by earlier tests are
            // cleared first.
            Wait.Drain(_link.Events);
        }

        [Fact]
        public void PositionTrigger_RaisesHalmDataWithIdAndBin_AndClearsItsBit()
        {
            Assert.True(_link.Connected);
            // D603 = 0x3231 puts 0x31 ('1') in byte 6 and 0x32 ('2') in byte 7, so bytes 6-15 read
            // "1234567890".
            _link.Plc.Write(603, 0x3231, 0x3433, 0x3635, 0x3837, 0x3039);    // bytes 6-15
            _link.Plc.Write(613, 7);                                          // bytes 26-27
            // The trigger byte is written last, so the ID and bin are already in DM when it
            // appears.
            _link.Plc.Write(600, 0x0001);                                     // byte 0

            WaferInfoArgs e = _link.Next("HalmData");
            Assert.Equal("1234567890", e.WaferIdStr);
            Assert.Equal(7, e.BinNumber);
            // D600 is read right after the event arrives, so the link must have cleared byte 0 at
            // the PLC by then.
            Assert.Equal(0, _link.Plc.Dm[600]);
        }

        [Fact]
        public void ELCameraTrigger_RaisesELCameraWithItsId_AndClearsItsBit()
        {
            _link.Plc.Write(608, 0x4241, 0x4443, 0x4645, 0x4847, 0x4A49);    // bytes 16-25
            _link.Plc.Write(613, 3);
            _link.Plc.Write(600, 0x0100);                                     // byte 1

            WaferInfoArgs e = _link.Next("ELCamera");
            Assert.Equal("ABCDEFGHIJ", e.WaferIdStr);
            Assert.Equal(3, e.BinNumber);
            Assert.Equal(0, _link.Plc.Dm[600]);
        }

        [Theory]
        [InlineData(601, 0x0001, ReceivedEventType.Handle_OK)]     // byte 2
        [InlineData(601, 0x0100, ReceivedEventType.Handle_NG1)]    // byte 3
        [InlineData(602, 0x0101, ReceivedEventType.Handle_NG2)]    // byte 4, byte 5 kept
        public void TransportTrigger_RaisesHandle_AndClearsTheThreeBits(int word, int value, ReceivedEventType expected)
        {
            // Each row sets one of bytes 2-4, and the 602 row also sets byte 5. Afterwards D602
            // must be 0x0100 again, so only byte 4 is cleared and EL valid survives.
            _link.Plc.Write(word, (ushort)value);

            Assert.Equal(expected, _link.Next("Handle").EventType);
            Assert.Equal(0, _link.Plc.Dm[601]);
            Assert.Equal(0x0100, _link.Plc.Dm[602]);
        }

        [Fact]
        public void HalmBinTrigger_RaisesHalmBinWithItsIdAndBin_AndClearsItsBit()
        {
            // byte 28 trigger, bytes 29-38 ID, bytes 39-40 bin
            _link.Plc.Write(614, 0x4101, 0x4342, 0x4544, 0x4746, 0x4948, 0x094A, 0x0000);

            WaferInfoArgs e = _link.Next("HalmBIN");
            Assert.Equal("ABCDEFGHIJ", e.WaferIdStr);
            Assert.Equal(9, e.BinNumber);
            // 0x4100 means trigger byte 28 went to zero while byte 29, the 'A' of the ID, stayed.
            Assert.Equal(0x4100, _link.Plc.Dm[614]);
        }

        [Fact]
        public void SetWaferResultAndSetTransportOK_LandAtTheirAddresses()
        {
            byte[] id = Encoding.ASCII.GetBytes("1234567890");
            _link.Fins.SetWaferResult(SendedEventType.PositionCam, id, 1, 2, 3, 4, 6, 1);
            // Read as bytes, the block from D500 on holds 1, 1, 2, 3, 4, 0, then the ID, then the
            // last two arguments, 6 and 1, in D508 and D509.
            Assert.Equal(new ushort[] { 0x0101, 0x0302, 0x0004, 0x3231, 0x3433, 0x3635, 0x3837, 0x3039, 6, 1 },
                _link.Plc.Dm.Skip(500).Take(10));

            _link.Fins.SetWaferResult(SendedEventType.PCSoftRunningStatus, id, 1, 2, 3, 4, 6, 0);
            // With PCSoftRunningStatus, byte 0 drops to 0, byte 5 becomes 1, and D509 follows the
            // last argument, 0.
            Assert.Equal(new ushort[] { 0x0100, 0x0302, 0x0104 }, _link.Plc.Dm.Skip(500).Take(3));
            Assert.Equal(0, _link.Plc.Dm[509]);

            _link.Fins.SetTransportOK(SendedEventType.InspectionCam);
            Assert.Equal(0x0101, _link.Plc.Dm[700]);
        }

        [Fact]
        public void Reconnects_RightAfterClose_AfterAMistypedPlcAddress_AndAfterAPlcThatDoesNotAnswer()
        {
            // Close followed by Connect on the same instance must succeed at once, this time with
            // a fixed local port.
            _link.Fins.Close();
            Assert.True(_link.Fins.Connect("127.0.0.1", FinsLink.PlcPort, "127.0.0.1", 19602));
            _link.Fins.Close();
            // A malformed remote address must make Connect fail and leave local port 19602
            // unbound.
            Assert.False(_link.Fins.Connect("127.0.0.1.1", FinsLink.PlcPort, "127.0.0.1", 19602));
            AssertPortFree(19602);
            // With the PLC stopped, nothing answers on 19600, so Connect must fail and again free
            // the port; finally restarts the PLC for the other tests.
            _link.Plc.Stop();
            try
            {
                Assert.False(_link.Fins.Connect("127.0.0.1", FinsLink.PlcPort, "127.0.0.1", 19602));
                AssertPortFree(19602);
            }
            finally
            {
                _link.Plc.Start(FinsLink.PlcPort);
            }
            Assert.True(_link.Fins.Connect("127.0.0.1", FinsLink.PlcPort, "127.0.0.1", 19602));

            _link.Plc.Write(600, 0x0001);
            _link.Next("HalmData");
        }

        /// <summary>
        /// Binds the local UDP port alone, as a failed Connect must leave it (Mono shares ports by default)
        /// </summary>
        internal static void AssertPortFree(int port)
        {
            // Bind throws SocketException while another socket holds the port, which fails the
            // test; using releases the port at once so the next Connect can bind it.
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { ExclusiveAddressUse = true })
            {
                socket.Bind(new IPEndPoint(IPAddress.Loopback, port));
            }
        }

        [Fact]
        public void ELInvalidWhileByte5IsZero()
        {
            // Writing 0 to D602 clears byte 5; finally puts 0x0100 back so later tests in the
            // shared fixture see EL valid.
            _link.Plc.Write(602, 0);
            try
            {
                Assert.Equal(ReceivedEventType.Failure_ELInvalid, _link.Next("Failure").EventType);
            }
            finally
            {
                _link.Plc.Write(602, 0x0100);
            }
        }

        [Fact]
        public void UdpErrorOnceThePlcStopsAnswering()
        {
            _link.Plc.Stop();
            try
            {
                // The match looks only at EventType, so Failure_UDPError is taken from whichever
                // event name carries it; finally restarts the PLC for later tests.
                Wait.For(_link.Events, e => e.Args.EventType == ReceivedEventType.Failure_UDPError);
            }
            finally
            {
                _link.Plc.Start(FinsLink.PlcPort);
            }
        }
    }

    /// <summary>
    /// The FINS/TCP link: TcpFins against the PLC stand-in over FINS/TCP.
    /// </summary>
    public class TcpFinsTests
    {
        [Fact]
        public void ConnectsWritesWordsAndABit_AndReadsThemBack()
        {
            Plc plc = new Plc(TextWriter.Null);
            plc.Start(19610);
            TcpFins tcpFins = new TcpFins();
            try
            {
                Assert.True(tcpFins.Connect("127.0.0.1", 19610));
                // Caller bytes 34 12 78 56 must land as D100 = 0x1234 and D101 = 0x5678, so each
                // pair goes out with its bytes swapped.
                byte[] words = { 0x34, 0x12, 0x78, 0x56 };
                Assert.True(tcpFins.UpdateDataWrite(100, 2, words));
                Assert.Equal(new byte[] { 0x34, 0x12, 0x78, 0x56 }, words);    // the caller's buffer keeps its order
                // Bit 3 of D102 gives 0x0008, which reads back below as bytes 08 00 in the same
                // low-first order.
                Assert.True(tcpFins.UpdateDataWriteBit(102, 3, 1));

                bool isSuccess;
                Assert.Equal(new byte[] { 0x34, 0x12, 0x78, 0x56, 0x08, 0x00 }, tcpFins.UpdateDataRead(100, 3, out isSuccess));
                Assert.True(isSuccess);
                Assert.Equal(0x1234, plc.Dm[100]);

                // the PLC's error end code (bit number over 15) fails the write
                Assert.False(tcpFins.UpdateDataWriteBit(102, 16, 1));
            }
            finally
            {
                tcpFins.Close();
                plc.Stop();
            }
        }

        [Fact]
        public void Connect_FailsWhenThePeerClosesAfterTheFrameHeader()
        {
            // The peer reads the request, answers with an 8-byte FINS header that announces 16
            // more bytes, then closes without sending them.
            TcpListener peer = new TcpListener(IPAddress.Loopback, 19611);
            peer.Start();
            Task.Run(() =>
            {
                using (TcpClient client = peer.AcceptTcpClient())
                {
                    client.GetStream().Read(new byte[20], 0, 20);
                    client.GetStream().Write(new byte[] { 0x46, 0x49, 0x4E, 0x53, 0, 0, 0, 16 }, 0, 8);
                }
            });
            try
            {
                Task<bool> connect = Task.Run(() => new TcpFins().Connect("127.0.0.1", 19611));
                // Wait(5000) bounds the call, so Connect must return false when the stream ends
                // rather than block.
                Assert.True(connect.Wait(5000));
                Assert.False(connect.Result);
            }
            finally
            {
                peer.Stop();
            }
        }
    }
}
