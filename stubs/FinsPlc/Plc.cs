// Stand-in for the line's Omron PLC, a device that can't be had here. Not a PLC: it holds DM memory
// (words, zero at start) and serves FINS memory area read (01 01) and write (01 02) of DM words and
// DM bits on 127.0.0.1, as UDP datagrams and as FINS/TCP connections, and it is driven by typed lines.
// Run: mono FinsPlc.exe PORT              (the PLC)
//      mono FinsPlc.exe loader PORT PEER  (the loader, see Loader.cs)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace FinsPlc
{
    /// <summary>
    /// PLC stand-in: DM area read and written over FINS/UDP and FINS/TCP
    /// </summary>
    public class Plc
    {
        #region Fields
        /// <summary>DM area, one word an address</summary>
        public readonly ushort[] Dm = new ushort[32768];

        private const byte PlcNode = 1;
        private byte _nextClientNode = 2;
        private readonly object _lockObj = new object();
        private readonly TextWriter _log;
        private UdpClient _udpClient = null;
        private TcpListener _tcpListener = null;
        #endregion

        public Plc(TextWriter log)
        {
            _log = log;
        }

        static void Main(string[] args)
        {
            Action<string> command;
            if (args[0] == "loader")
            {
                Loader loader = new Loader(Console.Out);
                loader.Start(int.Parse(args[1]), int.Parse(args[2]));
                command = loader.Command;
            }
            else
            {
                Plc plc = new Plc(Console.Out);
                plc.Start(int.Parse(args[0]));
                command = plc.Command;
            }

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    command(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("? " + e.Message);
                }
            }
        }

        /// <summary>
        /// Serves UDP and TCP on 127.0.0.1, port
        /// </summary>
        public void Start(int port)
        {
            _udpClient = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            _tcpListener = new TcpListener(IPAddress.Loopback, port);
            _tcpListener.Start();
            Background(ServeUdp, _udpClient);
            Background(ServeTcp, _tcpListener);
        }

        public void Stop()
        {
            _udpClient.Close();
            _tcpListener.Stop();
        }

        /// <summary>
        /// As the PLC's own program: "D600 0001 0100" writes hex words from D600 on, "D500 10" shows ten words
        /// </summary>
        public void Command(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            int addr = int.Parse(words[0].TrimStart('D', 'd'));
            if (words.Length == 2 && words[1].Length < 4)
            {
                int count = int.Parse(words[1]);
                _log.WriteLine("D{0} {1}", addr, Words(addr, count));
            }
            else
            {
                Write(addr, words.Skip(1).Select(w => Convert.ToUInt16(w, 16)).ToArray());
            }
        }

        /// <summary>
        /// Writes words from D[addr] on
        /// </summary>
        public void Write(int addr, params ushort[] words)
        {
            lock (_lockObj)
            {
                words.CopyTo(Dm, addr);
            }
        }

        /// <summary>
        /// count words from D[addr] on, in hex
        /// </summary>
        private string Words(int addr, int count)
        {
            return string.Join(" ", Dm.Skip(addr).Take(count).Select(w => w.ToString("X4")));
        }

        #region Communication
        private static void Background<T>(Action<T> serve, T socket)
        {
            new Thread(() => serve(socket)) { IsBackground = true }.Start();
        }

        private void ServeUdp(UdpClient udpClient)
        {
            try
            {
                while (true)
                {
                    IPEndPoint peer = null;
                    byte[] request = udpClient.Receive(ref peer);
                    byte[] response = Answer(request, 0);
                    udpClient.Send(response, response.Length, peer);
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void ServeTcp(TcpListener tcpListener)
        {
            try
            {
                while (true)
                {
                    Background(ServeTcpClient, tcpListener.AcceptTcpClient());
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// FINS/TCP: answers command 0 (node address data send) with command 1, serves the FINS frames of command 2
        /// </summary>
        private void ServeTcpClient(TcpClient tcpClient)
        {
            using (tcpClient)
            {
                try
                {
                    NetworkStream stream = tcpClient.GetStream();
                    byte[] header;
                    while ((header = ReadExactly(stream, 8)) != null)
                    {
                        byte[] body = ReadExactly(stream, (header[4] << 24) + (header[5] << 16) + (header[6] << 8) + header[7]);
                        byte[] payload;
                        uint command;
                        if (body[3] == 0)
                        {
                            byte clientNode = body[11] != 0 ? body[11] : _nextClientNode++;
                            payload = new byte[] { 0, 0, 0, clientNode, 0, 0, 0, PlcNode };
                            command = 1;
                        }
                        else
                        {
                            payload = Answer(body, 8);
                            command = 2;
                        }
                        byte[] frame = new byte[16 + payload.Length];
                        new byte[] { 0x46, 0x49, 0x4E, 0x53 }.CopyTo(frame, 0);
                        BigEndian((uint)(8 + payload.Length)).CopyTo(frame, 4);
                        BigEndian(command).CopyTo(frame, 8);
                        payload.CopyTo(frame, 16);
                        stream.Write(frame, 0, frame.Length);
                    }
                }
                catch (IOException) { }
            }
        }

        private static byte[] ReadExactly(Stream stream, int length)
        {
            byte[] data = new byte[length];
            for (int got = 0, n; got < length; got += n)
            {
                if ((n = stream.Read(data, got, length - got)) == 0)
                    return null;
            }
            return data;
        }

        private static byte[] BigEndian(uint value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }
        #endregion

        #region FINS
        /// <summary>
        /// Answers the FINS command frame at request[at]: nodes swapped, same SID, with an end code
        /// </summary>
        private byte[] Answer(byte[] request, int at)
        {
            int command = (request[at + 10] << 8) + request[at + 11];
            int area = request[at + 12];
            int addr = (request[at + 13] << 8) + request[at + 14];
            int bit = request[at + 15];
            int count = (request[at + 16] << 8) + request[at + 17];
            ushort endCode = 0;
            byte[] data = new byte[0];

            lock (_lockObj)
            {
                if (command != 0x0101 && command != 0x0102)
                {
                    endCode = 0x0401;   // command not supported
                }
                else if (area != 0x82 && (area != 0x02 || command == 0x0101))
                {
                    endCode = 0x1101;   // no such area
                }
                else if (bit > 15 || addr + (area == 0x02 ? (bit + count + 15) / 16 : count) > Dm.Length)
                {
                    endCode = 0x1103;   // address range error
                }
                else if (command == 0x0101)
                {
                    data = Dm.Skip(addr).Take(count).SelectMany(w => new[] { (byte)(w >> 8), (byte)w }).ToArray();
                }
                else if (area == 0x82)
                {
                    for (int i = 0; i < count; i++)
                    {
                        Dm[addr + i] = (ushort)((request[at + 18 + 2 * i] << 8) + request[at + 19 + 2 * i]);
                    }
                    _log.WriteLine("D{0} <- {1}", addr, Words(addr, count));
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        int word = addr + (bit + i) / 16;
                        ushort mask = (ushort)(1 << ((bit + i) % 16));
                        Dm[word] = (ushort)(request[at + 18 + i] != 0 ? Dm[word] | mask : Dm[word] & ~mask);
                        _log.WriteLine("D{0}.{1:D2} <- {2}", word, (bit + i) % 16, request[at + 18 + i]);
                    }
                }
            }

            byte[] response = new byte[14 + data.Length];
            response[0] = 0xC0;                 // ICF: response
            response[2] = 0x02;                 // GCT
            response[3] = request[at + 6];      // DNA <- SNA
            response[4] = request[at + 7];      // DA1 <- SA1
            response[5] = request[at + 8];      // DA2 <- SA2
            response[6] = request[at + 3];      // SNA <- DNA
            response[7] = request[at + 4];      // SA1 <- DA1
            response[8] = request[at + 5];      // SA2 <- DA2
            response[9] = request[at + 9];      // SID
            response[10] = request[at + 10];
            response[11] = request[at + 11];
            response[12] = (byte)(endCode >> 8);
            response[13] = (byte)endCode;
            data.CopyTo(response, 14);
            return response;
        }
        #endregion
    }
}
