/*
 * Carries FINS commands over TCP. Connect opens the socket within one second and runs the
 * node-address handshake. After that, each read or write builds a 16-byte TCP header plus a
 * 10-byte FINS header, sends one frame and reads back one complete reply. The node pair learned in
 * the handshake is reused in every later header. Socket exceptions are mostly caught and turned
 * into a false result.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Windows;

namespace FinsCom
{
    public class TcpFins : BaseFins
    {
        public TcpFins()
        {
        }

        /// <summary>
        /// Each call builds a fresh TcpClient and ignores the local address and port.
        /// </summary>
        public override bool Connect(string ipAddrRemote, int portRemote, string ipAddrLocal = null, int portLocal = 0)
        {
            _tcpClient = new TcpClient();

            bool bConnected = false;
            try
            {
                IAsyncResult asyncResult = _tcpClient.BeginConnect(ipAddrRemote, portRemote, null, null);
                WaitHandle asyncWaitHandle = asyncResult.AsyncWaitHandle;

                try
                {
                    try
                    {
                        // Waits at most one second for the asynchronous connect; on timeout the
                        // client is closed and the method falls through to return false.
                        if (!asyncResult.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(1), false))
                        {
                            _tcpClient.Close();
                            bConnected = false;
                        }
                        else
                        {
                            if (_tcpClient.Connected)
                            {
                                // The 20 ms timeouts make a stalled stream Read or Write throw,
                                // which readAFrame and the callers turn into false.
                                _tcpClient.ReceiveBufferSize = 8192;
                                _tcpClient.ReceiveTimeout = 20; 
                                _tcpClient.SendTimeout = 20; 
                                _stream = _tcpClient.GetStream();
                                bConnected = true;
                                // EndConnect finishes the BeginConnect call; exceptions inside
                                // this block are swallowed.
                                _tcpClient.EndConnect(asyncResult);
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                finally
                {
                    // Releases the wait handle whether or not the wait succeeded.
                    asyncWaitHandle.Close();
                }

                /// 如果Connect已经成功。则发送ADDRESS。
                if (bConnected)
                {
                    // The connection counts only if the node handshake also succeeds; otherwise
                    // the client is closed below.
                    if (nodeAddSend())
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }

            _tcpClient.Close();
            return false;
        }

        public override void Close()
        {
            // Both fields are nulled, so a repeat call does nothing.
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }
            
            if (_tcpClient != null)
            {
                _tcpClient.Close();
                _tcpClient = null;
            }

        }

        #region 内部函数。

        /// <summary>
        /// 命令通信－带IP地址交换帧发送。在刚连接完通信通道后进行的网络节点广播，需要同时包含发送本地
        /// 网络地址和接收对方的网络地址。在CV500中，本地网络节点地址请采用客户端IP地址的最后一位整数值。
        /// 在FINS协议中，会约定也会保证节点地址0~255无重复。
        /// </summary>
        /// <returns></returns>
        private bool nodeAddSend()
        {
            // Sends a 20-byte node request with command 0 and zeroed node bytes, then expects a
            // 24-byte reply: command 1 in bytes 8–11, a zero error code in 12–15, the client node
            // in byte 19 and the server node in byte 23.
            int FrameLen = 0;
            
            //1 send
            constructTcpHeader(12, 0);
            
            try
            {
                _stream.Write(_sendData, 0, 20); /// 地址广播帧长度为12 + 8。
            }
            catch
            {return false;}

            //2 读取IP地址交换帧。记下获得的节点地址。
            if (readAFrame(ref FrameLen))
            {
                // A reply length field of 16 plus the 8 fixed bytes gives 24; any other size is
                // rejected.
                if (FrameLen != 24)
                {
                    return false;
                }

                // command code
                if (!(_recvData[8] == 0x00 && _recvData[9] == 0x00 && _recvData[10] == 0x00) || !(_recvData[11] == 0x01))
                {
                    return false;
                }

                //error code
                if ( !(_recvData[12] == 0x00 && _recvData[13] == 0x00 && _recvData[14] == 0x00) || (_recvData[15] != 0x00))
                {
                    return false;
                }

                // These two nodes go into DA1 and SA1 of every later command header.
                _clientNode = _recvData[19];
                _serverNode = _recvData[23];
            }
            else
            {
                return false;
            }

            return true;
        }

        protected override bool ReadMemoryArea(FinsArea finsArea, ushort startAdd, ushort Length, ref byte[] data)
        {
            try
            {
                int FrameLen = 0;

                // Header length 26 counts the bytes after the length field of a 34-byte request: 8
                // more TCP header bytes, 10 FINS header bytes, 2 command bytes and 6 address and
                // count bytes. constructCmdHeader must run second because it overwrites bytes
                // 16–19, which the TCP header sets to zero.
                constructTcpHeader(26, 2);
                constructCmdHeader();

                // command
                _sendData[26] = 0x01;
                _sendData[27] = 0x01;

                // Address
                _sendData[28] = (byte)finsArea;
                // The word address is big-endian: 600 becomes 0x02, 0x58.
                _sendData[29] = (byte)((startAdd >> 8) & 0xff);
                _sendData[30] = (byte)(startAdd & 0xff);

                //setBitAddress;
                _sendData[31] = 0x00;

                // read Length;
                _sendData[32] = (byte)((Length >> 8) & 0xff);
                _sendData[33] = (byte)((Length) & 0xff);

                try
                {
                    _stream.Write(_sendData, 0, 34);
                }
                catch (Exception)
                {
                    return false;
                }

                if (readAFrame(ref FrameLen))
                {
                    // Byte 28 follows the 16-byte TCP header, the 10-byte FINS header and the
                    // 2-byte command echo, so it is the first end-code byte; nonzero means the PLC
                    // rejected the request.
                    if (_recvData[28] != 0x00)
                    {
                        return false; // PLC返回错误代码。
                    }
                }
                else
                {
                    return false;
                }

                // Data starts at byte 30, after the two end-code bytes. Example: reading 21 words
                // returns 42 data bytes in a 72-byte frame, so 42 bytes are copied; data must hold
                // that many, or the IndexOutOfRangeException below turns the call into false.
                for (int i = 0; i < FrameLen - 30; i++)
                {
                    data[i] = _recvData[30 + i];
                }

            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }

            return true;
        }

        protected override bool WriteMemoryArea(FinsArea finsArea, ushort startAdd, ushort Length, byte[] Data, byte bit = 0x00)
        {
            int FrameLen = 0; /// 应答帧长度。

            uint dataLength = 0; // Write fine的数据长度。统一理解为字节长度

            // Bit areas carry one byte per item and word areas two, so writing 10 words sends 20
            // data bytes.
            switch (finsArea)
            {
                case FinsArea.Bit_AR:
                case FinsArea.Bit_CIO:
                case FinsArea.Bit_DM:
                case FinsArea.Bit_HR:
                case FinsArea.Bit_WR:
                    dataLength = (uint)Length;
                    break;
                default:
                    dataLength = (uint)(2 * Length);
                    break;
            }

            // The length field is 26 + dataLength; for 10 words that is 46, and 54 bytes go on the
            // wire. Data must supply at least dataLength bytes.
            constructTcpHeader(34 + dataLength - 8, 2);
            constructCmdHeader();

            //Command
            _sendData[26] = 0x01;
            _sendData[27] = 0x02;

            // area address
            _sendData[28] = (byte)finsArea;
            _sendData[29] = (byte)((startAdd >> 8) & 0xff);
            _sendData[30] = (byte)(startAdd & 0xff);
            // bit fills the bit-position byte of the address.
            _sendData[31] = bit;

            //写入字节数是一定的。
            _sendData[32] = (byte)((Length >> 8) & 0xff);
            // The count field holds Length in items, not dataLength in bytes.
            _sendData[33] = (byte)((Length) & 0xff);

            for (int i = 0; i < dataLength; i++)
            {
                _sendData[34 + i] = Data[i];
            }

            try
            {
                _stream.Write(_sendData, 0, 34 + (int)dataLength);
            }
            catch
            {
                return false;
            }
 
            //接收应答Frame
            if (readAFrame(ref FrameLen))
            {
                // Same end-code test as the read; the reply carries no data.
                if (_recvData[28] != 0x00)
                {
                    return false; // PLC返回错误代码。
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the fixed 20-byte TCP prefix: the four marker bytes, then Length and Command as
        /// big-endian 32-bit values, then zeroed error and node fields.
        /// </summary>
        private void constructTcpHeader(uint Length, uint Command)
        {
            _sendData[0] = 0x46;                 // Fins
            _sendData[1] = 0x49;
            _sendData[2] = 0x4E;
            _sendData[3] = 0x53;

            _sendData[4] = (byte)(Length >> 24); // Length
            _sendData[5] = (byte)(Length >> 16);
            _sendData[6] = (byte)(Length >> 8);
            _sendData[7] = (byte) Length;

            _sendData[8] = (byte)(Command >> 24); // Command
            _sendData[9] = (byte)(Command >> 16);
            _sendData[10] = (byte)(Command >> 8);
            _sendData[11] = (byte)Command;

            _sendData[12] = 0x00;                 // 错误代码
            _sendData[13] = 0x00;
            _sendData[14] = 0x00;
            _sendData[15] = 0x00;

            _sendData[16] = 0x00;                 // PC节点地址。
            _sendData[17] = 0x00;
            _sendData[18] = 0x00;
            _sendData[19] = 0x00;
        }

        /// <summary>
        /// Fills the 10-byte FINS header at bytes 16–25, with the server node as destination and
        /// the client node as source, both from the handshake.
        /// </summary>
        private void constructCmdHeader()
        {
            _sendData[16] = 0x80; // Header;
            _sendData[17] = 0x00; // RSV=0x00;
            _sendData[18] = 0x02; // GCT = 8;
            _sendData[19] = 0x00; // DNA = 0x00;

            // DA1 节点地址
            _sendData[20] = _serverNode;

            _sendData[21] = 0x00; // DA2 == 00;

            // SNA
            _sendData[22] = 0x00;

            // SA1
            _sendData[23] = _clientNode;

            // SA2 = 0x00;
            _sendData[24] = 0x00;

            // SID PC 自定义
            _sendData[25] = 0xFF;
        }

        /// <summary>
        /// Reads until one whole frame is in _recvData. Once 8 bytes are in, bytes 4–7 give the
        /// remaining length, plus 8 for the full size, and later reads ask only for what is
        /// missing. Example: a handshake reply with length 16 is complete at 24 bytes.
        /// </summary>
        private bool readAFrame(ref int FrameLen)
        {
            int RevLen = 0; // 本次收到的字节数

            int TotalRecvLen = 0; // 截止当前时刻总共收到的字节数

            int WaitLen = 2100; // 本次应该接收的字节数

            int FinsLen = 0;  // 一个Fins Frame的字节数

            int TestTimes = 0;
            
            byte[] Temp = new byte[2100];
            
            bool result;

            try
            {
                while (true)
                {
                    try
                    {
                        // A timeout or closed stream throws here and ends the frame with false.
                        RevLen = _stream.Read(Temp, 0, WaitLen);
                    }
                    catch
                    {
                        result = false;
                        break;
                    }
                    
                    // Zero bytes means the peer closed the connection.
                    if (_recvData.Length < RevLen || RevLen == 0)
                    {
                        result = false;
                        break;
                    }
                    
                    for (int i = 0; i < RevLen; i++)
                    {
                        _recvData[TotalRecvLen + i] = Temp[i];
                    }
                    TotalRecvLen += RevLen;

                    // With fewer than 8 bytes the length is still unknown; up to 10 further reads
                    // are tried before giving up.
                    if (TotalRecvLen < 8)
                    {
                        TestTimes++;
                        if (TestTimes > 10)
                        {
                            result = false;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    FinsLen = (_recvData[4] << 24) + (_recvData[5] << 16) + (_recvData[6] << 8) + _recvData[7] + 8;
                    FrameLen = FinsLen;

                    // Frame接收完毕。
                    if (TotalRecvLen == FinsLen)
                    {
                        result = true;
                        break;
                    }
                    else if (TotalRecvLen < FinsLen)
                    {
                        WaitLen = FinsLen - TotalRecvLen;
                    }
                    else
                    {
                        // More bytes than the frame length means data past this frame arrived,
                        // which is treated as failure.
                        result = false;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }
        #endregion

        #region 内部变量。
        NetworkStream _stream = null;

        /// <summary>
        /// Shared by every request and reply, so one frame is built or parsed at a time.
        /// </summary>
        byte[] _sendData = new byte[2078];
        byte[] _recvData = new byte[2078];

        /// <summary>
        /// Set by nodeAddSend and zero until the handshake succeeds.
        /// </summary>
        byte _clientNode = 0;
        byte _serverNode = 0;

        object _lockObj = new object();

        TcpClient _tcpClient = null;

        #endregion
    }
}
