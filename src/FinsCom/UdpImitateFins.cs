/*
 * Exchanges flat 1024-byte datagrams with a simulator instead of FINS frames. On send, values are
 * placed at fixed SendCmdAddress offsets; on receive, the datagram is copied raw. Both directions
 * go through the one ReadMemoryArea method, chosen by issend.
 */
using System;
using System.Net.Sockets;
using System.Net;

namespace FinsCom
{
    class UdpImitateFins : BaseImitateFins
    {
        public UdpImitateFins()
        {
        }

        public override bool Connect(string ipAddrRemote, int portRemote, string ipAddrLocal, int portLocal)
        {
            UdpClient udpClient = null;
            try
            {
                _ipEPLocal = new IPEndPoint(IPAddress.Parse(ipAddrLocal), portLocal);
                _udpClient = udpClient = new UdpClient(_ipEPLocal);
                // Only 20 ms for receive, so a caller that polls gets false quickly when nothing
                // is waiting.
                _udpClient.Client.ReceiveTimeout = 20;

                _ipEPRemote = new IPEndPoint(IPAddress.Parse(ipAddrRemote), portRemote);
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

        protected override bool ReadMemoryArea(bool issend, byte cmd, byte status,byte class1,byte class2,byte[] waferID, ushort Length, ref byte[] data)
        {
            try
            {
                int FrameLen = 0;
                if (issend)
                {
                    // The whole buffer is zeroed first, so fields not set in this call go out as
                    // zero.
                    Array.Clear(_sendData, 0, _sendData.Length);

                    _sendData[(int)SendCmdAddress.CMD] = cmd;
                    _sendData[(int)SendCmdAddress.Status] = status;
                    // class1 and class2 land at bytes 11 and 12, after the command at 1 and the
                    // status at 2.
                    _sendData[(int)SendCmdAddress.Class1] = class1;
                    _sendData[(int)SendCmdAddress.Class2] = class2;

                    if (waferID != null)
                    {
                        // waferID must hold at least 10 bytes; a null array leaves bytes 34–43
                        // zero.
                        for (int i = 0; i < 10; i++)
                        {
                            _sendData[(int)SendCmdAddress.WaferID + i] = waferID[i];
                        }
                    }

                    // Only the first Length bytes of the 1024-byte buffer are sent.
                    try
                    { _udpClient.Send(_sendData, Length); }
                    catch
                    { return false; }
                }
                else
                { 
                    if(!readAFrame(ref FrameLen))
                    {return false;}
                }

                // After a send FrameLen is still 0, so nothing is copied into data; after a
                // receive every datagram byte is copied, and a data array that is too small gives
                // false.
                for (int i = 0; i < FrameLen; i++)
                {
                    data[i] = _recvData[i];
                }

                return true;
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
        }

        /// <summary>
        /// Same single-datagram receive as UdpFins, but bounded by the 1024-byte buffer.
        /// </summary>
        private bool readAFrame(ref int FrameLen)
        {
            byte[] Temp = new byte[1024];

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
        byte[] _sendData = new byte[1024];
        byte[] _recvData = new byte[1024];

        UdpClient _udpClient = null;
        IPEndPoint _ipEPRemote = null;
        IPEndPoint _ipEPLocal = null;

        #endregion

    }
}
