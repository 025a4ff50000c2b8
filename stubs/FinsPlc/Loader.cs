// Stand-in for the wafer loader, a device that can't be had here, that talks imitation FINS:
// 128-byte UDP frames on 127.0.0.1. It binds PORT, sends to PEER, sends a start frame for each
// typed line "start ID0 .. ID9 BIN" (ten hex bytes, a decimal bin) and prints each frame it receives.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace FinsPlc
{
    /// <summary>
    /// Loader stand-in (imitation FINS)
    /// </summary>
    public class Loader
    {
        /// <summary>Each frame received</summary>
        public event Action<byte[]> FrameReceived;

        private readonly TextWriter _log;
        private UdpClient _udpClient = null;
        private IPEndPoint _ipEPPeer = null;

        public Loader(TextWriter log)
        {
            _log = log;
        }

        public void Start(int port, int peerPort)
        {
            _udpClient = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            _ipEPPeer = new IPEndPoint(IPAddress.Loopback, peerPort);
            new Thread(Receive) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _udpClient.Close();
        }

        /// <summary>
        /// "start 31 32 33 34 35 36 37 38 39 30 5": sends a start command (CMD 1) with the bin and the wafer ID
        /// </summary>
        public void Command(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length != 12 || words[0] != "start")
                throw new FormatException("start ID0 .. ID9 BIN");
            byte[] frame = new byte[128];
            frame[3] = 1;
            frame[4] = byte.Parse(words[11]);
            for (int i = 0; i < 10; i++)
            {
                frame[34 + i] = Convert.ToByte(words[1 + i], 16);
            }
            _udpClient.Send(frame, frame.Length, _ipEPPeer);
        }

        private void Receive()
        {
            try
            {
                while (true)
                {
                    IPEndPoint peer = null;
                    byte[] frame = _udpClient.Receive(ref peer);
                    _log.WriteLine("cmd {0} status {1} class1 {2} class2 {3} id {4}", frame[1], frame[2], frame[11], frame[12],
                        string.Join(" ", frame.Skip(34).Take(10).Select(b => b.ToString("X2"))));
                    FrameReceived?.Invoke(frame);
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }
    }
}
