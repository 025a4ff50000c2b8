/*
 * Carries FINS commands over UDP. Each read or write builds a 10-byte FINS header from the node
 * pair given at construction, sends one datagram to the connected PLC endpoint and waits for one
 * reply datagram. There is no handshake and no length prefix, so a frame is exactly one datagram.
 */
using System;
using System.Net.Sockets;
using System.Net;

namespace FinsCom
{
    class UdpFins : BaseFins
    {
        public UdpFins(byte plcNode, byte pcNode)
        {
            _serverNode = plcNode;
            _clientNode = pcNode;
        }

        public override bool Connect(string ipAddrRemote, int portRemote, string ipAddrLocal, int portLocal)
        {
            UdpClient udpClient = null;
            try
            {
                _ipEPLocal = new IPEndPoint(IPAddress.Parse(ipAddrLocal), portLocal);
                _udpClient = udpClient = new UdpClient(_ipEPLocal);
                // The one-second receive timeout makes Receive throw when the PLC does not answer,
                // which readAFrame turns into false.
                _udpClient.Client.ReceiveTimeout = 1000;

                _ipEPRemote = new IPEndPoint(IPAddress.Parse(ipAddrRemote), portRemote);
                // Connecting the socket fixes the default destination, so Send needs no endpoint;
                // on any failure the half-built client is closed.
                _udpClient.Connect(_ipEPRemote);         
            }
            catch
            {
                udpClient?.Close();
                return false;
            }
            return true;
        }

        public override void Close()
        {
            _udpClient.Close();
            _udpClient = null;
        }

        protected override bool ReadMemoryArea(FinsArea finsArea, ushort startAdd, ushort Length, ref byte[] data)
        {
            try
            {
                int FrameLen = 0;

                //make A command FINS Frame.
                constructCmdHeader();

                // command
                _sendData[10] = 0x01;
                // The request is 18 bytes: 10 header bytes, 2 command bytes, the area code, 2
                // address bytes, the bit byte and 2 count bytes.
                _sendData[11] = 0x01;

                // Address
                _sendData[12] = (byte)finsArea;
                _sendData[13] = (byte)((startAdd >> 8) & 0xff);
                _sendData[14] = (byte)(startAdd & 0xff);

                //setBitAddress;
                _sendData[15] = 0x00;

                // read Length;
                _sendData[16] = (byte)((Length >> 8) & 0xff);
                // Example: a 21-word read puts 0x00 and 0x15 in the count bytes.
                _sendData[17] = (byte)((Length) & 0xff);

                try
                {_udpClient.Send(_sendData, 18);}
                catch
                { return false; }

                if (!readAFrame(ref FrameLen)){return false;}

                // Reply data begins at byte 14, after the 10-byte header, the 2-byte command echo
                // and the 2-byte end code. Example: 21 words come back as a 56-byte datagram and
                // 42 bytes are copied; a shorter data array raises IndexOutOfRangeException,
                // returned as false.
                for (int i = 0; i < FrameLen - 14; i++)
                {
                    data[i] = _recvData[14 + i];
                }
              
                return true;
            }
            catch (IndexOutOfRangeException )
            {
                return false;
            }

            
        }

        protected override bool WriteMemoryArea(FinsArea finsArea, ushort startAdd, ushort Length, byte[] Data, byte bit = 0x00)
        {
            int FrameLen = 0; /// 应答帧长度。

            uint dataLength = 0; // Write fine的数据长度。统一理解为字节长度

            switch (finsArea)
            {
                case FinsArea.Bit_AR:
                case FinsArea.Bit_CIO:
                case FinsArea.Bit_DM:
                case FinsArea.Bit_HR:
                case FinsArea.Bit_WR:
                    // Same sizing as the TCP writer: one byte per bit item, two per word.
                    dataLength = (uint)Length;
                    break;
                default:
                    dataLength = (uint)(2 * Length);
                    break;
            }

            //makeFins Header.
            constructCmdHeader();

            //Command
            _sendData[10] = 0x01;
            _sendData[11] = 0x02;

            // area address
            _sendData[12] = (byte)finsArea;
            _sendData[13] = (byte)((startAdd >> 8) & 0xff);
            _sendData[14] = (byte)(startAdd & 0xff);
            _sendData[15] = bit;

            //写入字节数是一定的。
            _sendData[16] = (byte)((Length >> 8) & 0xff);
            _sendData[17] = (byte)((Length) & 0xff);

            for (int i = 0; i < dataLength; i++)
            {
                // Example: 10 words give 20 data bytes at offsets 18–37, and a 38-byte datagram is
                // sent.
                _sendData[18 + i] = Data[i];
            }

            try
            {_udpClient.Send(_sendData, 18 + (int)dataLength);}
            catch
            { return false;}
                       
            // No reply within the one-second timeout makes the write return false.
            if (!readAFrame(ref FrameLen))  {return false;}

            return true;
        }

        /// <summary>
        /// Same 10-byte FINS header as the TCP version but at bytes 0–9, with the nodes passed to
        /// the constructor.
        /// </summary>
        private void constructCmdHeader()
        {
            _sendData[0] = 0x80; // Header;
            _sendData[1] = 0x00; // RSV=0x00;
            _sendData[2] = 0x02; // GCT = 8;
            _sendData[3] = 0x00; // DNA = 0x00;

            // DA1 节点地址
            _sendData[4] = _serverNode;

            _sendData[5] = 0x00; // DA2 == 00;

            // SNA
            _sendData[6] = 0x00;

            // SA1
            _sendData[7] = _clientNode;

            // SA2 = 0x00;
            _sendData[8] = 0x00;

            // SID PC 自定义
            _sendData[9] = 0xFF;
        }

        /// <summary>
        /// Receive returns exactly one datagram and updates _ipEPRemote to its sender. Timeouts and
        /// socket errors return false, as does a datagram longer than the 2078-byte buffer.
        /// </summary>
        private bool readAFrame(ref int FrameLen)
        {
            byte[] Temp = new byte[2100];
            
            try
            {
                Temp = _udpClient.Receive(ref _ipEPRemote);
                FrameLen = Temp.Length;
                if (_recvData.Length < FrameLen)
                    return false;

                for (int i = 0; i < FrameLen; i++)
                {
                    _recvData[i] = Temp[i];
                }

            }
            catch
            {
                return false;
            }
          
            return true;
        }
        
        #region 内部变量。
        byte[] _sendData = new byte[2078];
        byte[] _recvData = new byte[2078];

        /// <summary>
        /// Fixed by the constructor: the PLC node is the destination, the PC node the source.
        /// </summary>
        byte _clientNode = 0;
        byte _serverNode = 0;

        UdpClient _udpClient = null;
        IPEndPoint _ipEPRemote = null;
        IPEndPoint _ipEPLocal = null;

        #endregion

    }
}
