/*
 * Emulates a FINS link over a UDP helper. One shared instance owns a background thread that polls
 * for a receive frame. On a trigger command, that thread writes back the previous and the new
 * wafer ID and raises the EL camera callback. Callers get the instance from GetInstance, call
 * Connect to open the link and start the thread, push results through SetWaferResult or
 * SetTransportOK, and call Close to stop. The receive thread and the public calls share the UDP
 * helper and preWaferID.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.InteropServices;

namespace FinsCom
{
    public class ImitateFins:IFins
    {
        /// <summary>
        /// Singleton: GetInstance creates it once and returns the same object on every later call.
        /// </summary>
        private static ImitateFins _instance = null;

        //接收线程
        private Thread _recvThread = null;

        /// <summary>
        /// Run flag for the receive thread. Close clears it, and RecvThread only notices at the top
        /// of its next loop pass, so shutdown is not immediate.
        /// </summary>
        private bool _recvLoop = false;

        //Udp
        private UdpImitateFins _udpImitateFins = null;

        //WaferID
        private byte[] preWaferID = new byte[10];

        //通信接收
        private ImitateFinsRecv _FrameRecv;
        //通信发送
        private ImitateFinsSend _FrameSend;

        /// <summary>
        /// Frame sizes in bytes, measured once from the struct layouts and passed to every UDP read
        /// or write.
        /// </summary>
        ushort _RecvByteLen = 0;
        ushort _SendByteLen = 0;

        private bool bConnected = false;

        //事件
        public event EventHandler<WaferInfoArgs> Failure_Callback;
        public event EventHandler<WaferInfoArgs> Trig_Callback_ELCamera;
        public event EventHandler<WaferInfoArgs> Trig_Callback_HalmData;
        public event EventHandler<WaferInfoArgs> Trig_Callback_Handle;
        public event EventHandler<WaferInfoArgs> Trig_Callback_HalmBIN;

        private ImitateFins(byte plcNode, byte pcNode) {
            _RecvByteLen = (ushort)Marshal.SizeOf(_FrameRecv);
            _SendByteLen = (ushort)Marshal.SizeOf(_FrameSend);
            // Give the send frame's array fields their fixed lengths so none of them is left null.
            _FrameSend.TBEArray1 = new byte[7];
            _FrameSend.TBEArray2 = new byte[21];
            _FrameSend.WaferID = new byte[10];
            _FrameSend.TBEArray3 = new byte[84];
            _udpImitateFins = new UdpImitateFins();
        }

        /// <summary>
        /// Throws if Fins.FinsSettings is not set, because the send paths sleep for its
        /// UdpCommandIntervalTime.
        /// </summary>
        public static IFins GetInstance(byte finsNode, byte serverNode) {
            if (Fins.FinsSettings == null) {
                throw new Exception("Fins Setting error!");
            }
            if (_instance == null) {
                _instance = new ImitateFins(finsNode, serverNode);
            }
            return _instance;
        }

        public void SetTransportOK(SendedEventType CamId) {
            bool bRes;
            _udpImitateFins.UpdateDataRead(true, 1, 1, 0, 0, null, _SendByteLen, out bRes);
        }

        public void SetWaferResult(SendedEventType CamId, byte[] WaferIdAry,
            byte Class1, byte Class2, byte Class3, byte Class4,
            short binNumber, short softRunning) {
            bool bRes;
            if (CamId == SendedEventType.InspectionCam) {
                // Map the inspection result to the value sent: 0 becomes 1, and any other value
                // becomes 2.
                if (Class1 == 0)
                    Class1 = 1;
                else
                    Class1 = 2;
                _udpImitateFins.UpdateDataRead(true, 1, 2, 0, Class1, WaferIdAry, _SendByteLen, out bRes);
            } else if (CamId == SendedEventType.PCSoftRunningStatus) {
                // A status of 0 is sent as 2. Other values are sent as given, cast to a byte.
                if (softRunning == 0)
                    softRunning = 2;
                _udpImitateFins.UpdateDataRead(true, 1, 0, (byte)softRunning, 0, WaferIdAry, _SendByteLen, out bRes);
                Thread.Sleep(Fins.FinsSettings.UdpCommandIntervalTime);
                //精简指令
                _udpImitateFins.UpdateDataRead(true, 1, 3, 0, 0, preWaferID, _SendByteLen, out bRes);
            }
        }

        public bool Connect(string ipPLC, int portPLC, string ipLocal, int PortLocal) {
            //等待已关闭的接收线程释放旧连接
            if (!_recvLoop && _recvThread != null && _recvThread != Thread.CurrentThread) {
                _recvThread.Join();
            }
            if (_udpImitateFins.Connect(ipPLC, portPLC, ipLocal, PortLocal)) {
                bConnected = true;
                //启动收取线程
                StartRecvThread();
                return true;
            } else {
                return false;
            }
        }

        public bool Connected {
            get { return bConnected; }
        }

        public void Close() {
            // Only clears the flag. The receive thread then closes the UDP helper and resets
            // Connected on its next pass.
            _recvLoop = false;
        }

        private void StartRecvThread() {
            // Starts a thread only when no loop is flagged as running, so repeated Connect calls
            // do not create a second loop.
            if (!_recvLoop) {
                _recvLoop = true;
                _recvThread = new Thread(RecvThread);
                _recvThread.IsBackground = true;
                _recvThread.Start();
            }
        }

        private void RecvThread() {
            while (true) {
                if (!_recvLoop) {
                    _udpImitateFins.Close();
                    bConnected = false;
                    return;
                }
                bool bres;
                // The read passes false and the receive length. A failed read retries at once,
                // without the 20 ms pause at the end of the loop.
                byte[] retData = _udpImitateFins.UpdateDataRead(false, 1, 0, 0, 0, null, _RecvByteLen, out bres);
                if (!bres) {
                    continue;
                }
                _FrameRecv = (ImitateFinsRecv)Memcpy.ByteToStruct(retData, typeof(ImitateFinsRecv));
                // The previous ID is sent before the new one is written. preWaferID is updated
                // only after the callback, so the next trigger sends this ID as the previous one.
                if ((byte)Flag.CmdTrig == _FrameRecv.CMD) { //启动指令
                    Thread.Sleep(Fins.FinsSettings.UdpCommandIntervalTime);
                    //精简指令
                    _udpImitateFins.UpdateDataRead(true, 1, 3, 0, 0, preWaferID, _SendByteLen, out bres);
                    Thread.Sleep(Fins.FinsSettings.UdpCommandIntervalTime);
                    //写WaferID
                    _udpImitateFins.UpdateDataRead(true, 1, 0, 0, 0, _FrameRecv.WaferID, _SendByteLen, out bres);
                    short bin = _FrameRecv.TBEArray2[0];
                    if (Trig_Callback_ELCamera != null) {
                        Trig_Callback_ELCamera(null, new WaferInfoArgs(_FrameRecv.WaferID, bin));
                    }
                    // Copy byte by byte so preWaferID keeps its own array instead of sharing the
                    // frame's.
                    for (int i = 0; i < 10; i++) {
                        preWaferID[i] = _FrameRecv.WaferID[i];
                    }
                }
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
