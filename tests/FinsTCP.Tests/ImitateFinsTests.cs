using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using FinsCom;
using FinsPlc;
using Xunit;

namespace FinsTCP.Tests
{
    /// <summary>
    /// The imitation FINS link as the caller runs it: Fins.FinsSettings, ImitateFins.GetInstance, Connect to the loader stand-in.
    /// </summary>
    public class LoaderLink : IDisposable
    {
        public const int LoaderPort = 19620;
        public const int PcPort = 19621;
        public readonly Loader Loader = new Loader(TextWriter.Null);
        public readonly IFins Fins;
        public readonly bool Connected;
        public readonly BlockingCollection<byte[]> Frames = new BlockingCollection<byte[]>();
        public readonly BlockingCollection<WaferInfoArgs> ELCamera = new BlockingCollection<WaferInfoArgs>();

        public LoaderLink()
        {
            // Frames.Add runs on the loader's receive thread for each frame.
            Loader.FrameReceived += Frames.Add;
            Loader.Start(LoaderPort, PcPort);
            FinsCom.Fins.FinsSettings = new FinsSettings { UseImitateFins = true, NetWorkType = NetWorkType.UdpImitateFins };
            Fins = ImitateFins.GetInstance(1, 1);
            Fins.Trig_Callback_ELCamera += (s, e) => ELCamera.Add(e);
            Connected = Fins.Connect("127.0.0.1", LoaderPort, "127.0.0.1", PcPort);
        }

        /// <summary>
        /// The next frame the loader gets: cmd, status, class1, class2 and the wafer ID as text
        /// </summary>
        public string NextFrame()
        {
            byte[] f = Wait.For(Frames, x => true);
            // Bytes 1, 2, 11 and 12 print as numbers, and bytes 34-43 as ASCII with zero bytes
            // shown as '.', so an ID of ten zero bytes reads "..........".
            return string.Format("{0} {1} {2} {3} {4}", f[1], f[2], f[11], f[12], Encoding.ASCII.GetString(f, 34, 10).Replace('\0', '.'));
        }

        public void Dispose()
        {
            Fins.Close();
            Loader.Stop();
        }
    }

    public class ImitateFinsTests : IClassFixture<LoaderLink>
    {
        private readonly LoaderLink _link;
        private readonly byte[] _id = Encoding.ASCII.GetBytes("ABCDEFGHIJ");

        public ImitateFinsTests(LoaderLink link)
        {
            _link = link;
            // Both queues outlive each test, so frames and events from earlier tests are dropped
            // first.
            Wait.Drain(_link.Frames);
            Wait.Drain(_link.ELCamera);
        }

        [Fact]
        public void StartFrame_AnswersPreviousIdThenEchoesNewOne_AndRaisesELCamera()
        {
            Assert.True(_link.Connected);
            // The line carries ID "1234567890" and bin 5. The link must raise ELCamera with both,
            // then send a status 3 frame and a status 0 frame that echoes the new ID. The first
            // status 3 frame carries whatever ID came before, so only its start is checked.
            _link.Loader.Command("start 31 32 33 34 35 36 37 38 39 30 5");
            WaferInfoArgs e = Wait.For(_link.ELCamera, x => true);
            Assert.Equal("1234567890", e.WaferIdStr);
            Assert.Equal(5, e.BinNumber);
            Assert.StartsWith("1 3 0 0 ", _link.NextFrame());
            Assert.Equal("1 0 0 0 1234567890", _link.NextFrame());

            _link.Loader.Command("start 41 42 43 44 45 46 47 48 49 4A 12");
            Assert.Equal("ABCDEFGHIJ", Wait.For(_link.ELCamera, x => true).WaferIdStr);
            // The status 3 frame now carries the previous ID, 1234567890, and the status 0 frame
            // carries the new one.
            Assert.Equal("1 3 0 0 1234567890", _link.NextFrame());
            Assert.Equal("1 0 0 0 ABCDEFGHIJ", _link.NextFrame());
        }

        [Fact]
        public void Reconnects_RightAfterClose_AndAfterAMistypedLoaderAddress()
        {
            _link.Fins.Close();
            Assert.True(_link.Fins.Connect("127.0.0.1", LoaderLink.LoaderPort, "127.0.0.1", LoaderLink.PcPort));
            _link.Fins.Close();
            Assert.False(_link.Fins.Connect("127.0.0.1.1", LoaderLink.LoaderPort, "127.0.0.1", LoaderLink.PcPort));
            // The failed Connect must leave the PC port free for the Connect after it.
            FinsTests.AssertPortFree(LoaderLink.PcPort);
            Assert.True(_link.Fins.Connect("127.0.0.1", LoaderLink.LoaderPort, "127.0.0.1", LoaderLink.PcPort));

            _link.Loader.Command("start 31 32 33 34 35 36 37 38 39 30 5");
            Assert.Equal("1234567890", Wait.For(_link.ELCamera, x => true).WaferIdStr);
        }

        [Theory]
        [InlineData(0, "1 2 0 1 ABCDEFGHIJ")]
        [InlineData(5, "1 2 0 2 ABCDEFGHIJ")]
        public void InspectionResult_SendsStatus2_Class2OneOnlyForClass1Zero(byte class1, string frame)
        {
            // In both rows the frame has cmd 1, status 2 and class1 byte 0; class2 is 1 for class1
            // 0 and 2 for class1 5.
            _link.Fins.SetWaferResult(SendedEventType.InspectionCam, _id, class1, 0, 0, 0, 1, 1);
            Assert.Equal(frame, _link.NextFrame());
        }

        [Fact]
        public void SoftRunningStatus_SendsZeroAsTwo_ThenStatus3()
        {
            _link.Fins.SetWaferResult(SendedEventType.PCSoftRunningStatus, _id, 0, 0, 0, 0, 1, 0);
            // Class1 0 goes out as 2 in byte 11, and a status 3 frame follows.
            Assert.Equal("1 0 2 0 ABCDEFGHIJ", _link.NextFrame());
            Assert.StartsWith("1 3 0 0 ", _link.NextFrame());
        }

        [Fact]
        public void TransportOK_SendsStatus1()
        {
            _link.Fins.SetTransportOK(SendedEventType.InspectionCam);
            // The frame has status 1, and all ten ID bytes are zero.
            Assert.Equal("1 1 0 0 ..........", _link.NextFrame());
        }
    }
}
