/*
 * Keeps one process-wide link to a PLC and turns its polled memory into events. The first
 * GetInstance call builds the object and picks a TcpFins or UdpFins transport from FinsSettings.
 * Connect then does a trial read, clears the trigger flags with InitEvent and starts a background
 * thread. That thread reads the receive block about every 20 ms, writes 0 over each trigger it
 * finds set and raises the matching event. SetWaferResult and SetTransportOK serialize a
 * fixed-layout struct and write it as whole words to the configured addresses. Close only asks the
 * poll thread to stop; that thread closes the transport and clears Connected.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Net;
using System.Net.Sockets;

namespace FinsCom
{
    public class Fins : IFins
    {
        /// <summary>
        /// Set by StartRecvThread and joined by Connect before a reconnect.
        /// </summary>
        private Thread _recvThread = null;

        private BaseFins _baseFins = null;

        /// <summary>
        /// Poll-loop run flag: StartRecvThread sets it, Close clears it, and RecvThread checks it
        /// at the top of each pass, so a stop takes effect only after the current read and sleep.
        /// </summary>
        private bool _recvLoop = false;

        /// <summary>
        /// Must be assigned before GetInstance, which throws while it is null; the constructor
        /// reads its NetWorkType and every read and write takes its addresses from it.
        /// </summary>
        public static FinsSettings FinsSettings = null;

        /// <summary>
        /// Created once; GetInstance never replaces it.
        /// </summary>
        private static Fins _instance;

        private Fins(byte plcNode, byte pcNode)
        {
            // Byte sizes come from the marshaled Pack=1 layouts: FinsRecv is 42 bytes (21 words),
            // FinsSend 20 bytes (10 words) and TransOK 2 bytes (1 word). Reads and writes divide
            // these by 2 to get word counts.
            _RecvByteLen = (ushort)Marshal.SizeOf(_FrameRecv);
            _SendByteLen = (ushort)Marshal.SizeOf(_FrameSend);
            _transLen = (ushort)Marshal.SizeOf(_transOk);
            // SetWaferResult fills Class element by element, so it needs a 3-byte array before the
            // first call; WaferID is replaced by the caller's array there.
            _FrameSend.Class = new byte[3];
            _FrameSend.WaferID = new byte[10];

            // TcpFins ignores the node arguments and learns both nodes from its handshake; UdpFins
            // puts them straight into every frame header.
            if (FinsSettings.NetWorkType == NetWorkType.Tcp)
                _baseFins = new TcpFins();
            else
                _baseFins = new UdpFins(plcNode, pcNode);
        }

        /// <summary>
        /// Singleton
        /// </summary>
        /// <returns></returns>
        public static IFins GetInstance(byte finsNode, byte serverNode)
        {
            // Throws while no settings are assigned, even if an instance already exists.
            if (FinsSettings == null)
                throw new Exception("Fins Setting error!");
            // Only the first call builds the instance, so node arguments passed later are ignored;
            // finsNode is passed as plcNode and serverNode as pcNode.
            if (_instance == null)
            {
                _instance = new Fins(finsNode, serverNode);
            }
            return _instance;
        }

        /// <summary>
        /// Raised on the poll thread with a null sender, so handlers run on that thread and the
        /// next poll waits until they return.
        /// </summary>
        public event EventHandler<WaferInfoArgs> Failure_Callback;
        public event EventHandler<WaferInfoArgs> Trig_Callback_HalmData;
        public event EventHandler<WaferInfoArgs> Trig_Callback_ELCamera;
        public event EventHandler<WaferInfoArgs> Trig_Callback_Handle;
        public event EventHandler<WaferInfoArgs> Trig_Callback_HalmBIN;


        /// <summary>
        /// 写入上料机检测结果
        /// 说明：
        ///     WaferIdAry： wafer ID
        ///     Class3:      是否是ReprotSOK
        ///                  Reserved片脱开始段（Pos3）区分原因
        ///                  00:上料机对准开始      01：工业机械手挑片动作开始 
        ///                  02：程序放大对准开始   03：上料机检证前异常停止
        ///                  04：接收不正常ack时       05:NG1结果时 06：NG2结果时 
        ///                  0x  Hex表示
        /// </summary>
        /// <param name="WaferIdAry"></param>
        /// <param name="Class3"></param>
        /// <param name="binNumber"></param>
        public void SetWaferResult(SendedEventType CamId, byte[] WaferIdAry, byte Class1, byte Class2, byte Class3, byte Class4, short binNumber, short softRunning)
        {
            // PC stop event
            if (CamId == SendedEventType.PCSoftRunningStatus)
            {
                // RES is 0 only for the running-status report; either camera result sets it to 1.
                _FrameSend.RES = 0;
            }
            else
            {
                _FrameSend.RES = 1;
            }

            _FrameSend.Class[0] = Class1;
            _FrameSend.Class[1] = Class2;
            _FrameSend.Class[2] = Class3;
            _FrameSend.Reserved = Class4;
            _FrameSend.WaferID = WaferIdAry;
            // Only PositionCam maps to 0; InspectionCam and PCSoftRunningStatus both map to 1.
            _FrameSend.CamId = (byte)(CamId == SendedEventType.PositionCam ? 0x00 : 0x01);
            _FrameSend.BinNumber = binNumber;
            _FrameSend.SoftRunning = softRunning;

            // StructToBytes marshals the struct into exactly _SendByteLen (20) bytes, with the
            // WaferID array placed in the 10-byte slot after byte 5.
            byte[] bytes = Memcpy.StructToBytes(_FrameSend, _SendByteLen);

            ushort start = (ushort)FinsSettings.StartSendAddr;
            // Example: 20 bytes / 2 = 10 words written from StartSendAddr, so words 500 to 509
            // with default settings.
            _baseFins.UpdateDataWrite(start, (ushort)(_SendByteLen / 2), bytes);
        }

        /// <summary>
        /// 写入传送上料机的结果
        /// </summary>
        /// <param name="CamId"></param>
        public void SetTransportOK(SendedEventType CamId)
        {
            // Same camera mapping as SetWaferResult: only PositionCam gives 0.
            _transOk.CAMId = (byte)(CamId == SendedEventType.PositionCam ? 0x00 : 0x01);
            _transOk.TOK = 0x01;

            byte[] bytes = Memcpy.StructToBytes(_transOk, _transLen);

            ushort start = (ushort)FinsSettings.TransOkAddr;
            // Two bytes make one word, written at TransOkAddr (700 by default).
            _baseFins.UpdateDataWrite(start, (ushort)(_transLen / 2), bytes);
        }

        /// <summary>
        /// _FrameRecv is overwritten by each successful poll; _FrameSend and _transOk are shared by
        /// the two write methods, which set every field before serializing.
        /// </summary>
        private FinsRecv _FrameRecv = new FinsRecv();
        private FinsSend _FrameSend = new FinsSend();
        private TransOK _transOk = new TransOK();

        private ushort _RecvByteLen = 0;
        private ushort _transLen = 0;
        private ushort _SendByteLen = 0;

        /// <summary>
        /// 开启连接
        /// </summary>
        /// <param name="ipPLC"></param>
        /// <param name="portPLC"></param>
        /// <param name="ipLocal"></param>
        /// <param name="PortLocal"></param>
        /// <returns></returns>
        public bool Connect(string ipPLC, int portPLC, string ipLocal, int PortLocal)
        {
            // 等待已关闭的接收线程释放旧连接
            if (!_recvLoop && _recvThread != null && _recvThread != Thread.CurrentThread)
                _recvThread.Join();

            // The join matters because RecvThread calls _baseFins.Close on its way out and the
            // same _baseFins object is reused here, so a link opened before that exit could be
            // closed by the old thread. The current-thread test avoids a self-join when Connect is
            // called from an event handler.
            if (_baseFins.Connect(ipPLC, portPLC, ipLocal, PortLocal))
            {
                bool isSuccess;
                ushort start = (ushort)FinsSettings.StartRecvAddr;
                // Trial read of the whole 21-word receive block; the link counts as up only if the
                // PLC answers, otherwise the transport is closed and false returned.
                byte[] bytes = _baseFins.UpdateDataRead(start, (ushort)(_RecvByteLen / 2), out isSuccess);

                if (isSuccess)
                {
                    bConnected = true;
                    // Triggers are cleared before the poll thread starts, so flags already set in
                    // PLC memory do not fire events at once.
                    InitEvent();
                    // StartRecvThread does nothing while a loop is still flagged as running.
                    StartRecvThread();
                    return true;
                }
                else
                {
                    _baseFins.Close();
                    return false;
                }
            }
            else return false;

        }

        public void Close()
        {
            // Returns at once; the poll thread closes the transport and sets Connected to false on
            // its next pass, after any read and sleep in progress.
            _recvLoop = false;
        }

        public bool Connected
        {
            get { return bConnected; }
        }

        /// <summary>
        /// Set by Connect and cleared only by the poll thread when it exits.
        /// </summary>
        private bool bConnected = false;

        #region 工具方法

        /// <summary>
        /// 获取本机Ip地址
        /// </summary>
        /// <returns></returns>
        public string GetLocalIP()
        {
            IPHostEntry ipHostEntry;
            string HostIP = "";
            // Resolves the host's own name and returns the first IPv4 address in the list; the
            // result is empty when there is none, and DNS errors propagate.
            ipHostEntry = Dns.GetHostEntry(Dns.GetHostName());

            foreach (IPAddress ipaddr in ipHostEntry.AddressList)
            {
                if (ipaddr.AddressFamily == AddressFamily.InterNetwork)
                {
                    HostIP = ipaddr.ToString();
                    break;
                }
            }
            return HostIP;
        }
        #endregion

        #region 接收线程方法

        /// <summary>
        /// 启动接收线程
        /// </summary>
        private void StartRecvThread()
        {
            // Guards against a second poll thread while the flag is still set.
            if (_recvLoop) return;

            _recvLoop = true;

            _recvThread = new Thread(
                new System.Threading.ThreadStart(RecvThread));
            // Background, so an open link does not keep the process alive at exit.
            _recvThread.IsBackground = true;
            _recvThread.Start();
        }

        /// <summary>
        /// 接收线程处理
        /// </summary>
        private void RecvThread()
        {   
            while (true)
            {
                // After a successful Connect this is the only place the transport is closed, so
                // Close relies on this thread still running.
                if (!_recvLoop){_baseFins.Close();bConnected = false;return;}
 
                // 读取Halm to Fins PC区域
                bool isSuccess;
                ushort start = (ushort)FinsSettings.StartRecvAddr;
                byte[] bytes = _baseFins.UpdateDataRead(
                    start, (ushort)(_RecvByteLen / 2), out isSuccess);

                // 不返回，不退出，继续尝试直到Fins线路正常
                if (!isSuccess)
                {
                    // The same Failure_UDPError code is raised for TCP and UDP; the 1 s pause sets
                    // the retry rate while the PLC is unreachable.
                    Failure_Callback?.Invoke(null, new WaferInfoArgs(ReceivedEventType.Failure_UDPError));
                    Thread.Sleep(1000);
                }
                else
                {
                    // Maps the 42 bytes onto FinsRecv: triggers at bytes 0–5, IDs at 6–15 and
                    // 16–25, the EL bin at 26–27, the HalmBIN trigger at 28, its ID at 29–38 and
                    // its bin at 39–40.
                    _FrameRecv = (FinsRecv)Memcpy.ByteToStruct(bytes, typeof(FinsRecv));

                    // 错误发生
                    if (_FrameRecv.TRG_NGELInval == 0x00)
                    {
                        // A zero TRG_NGELInval byte counts as an error: the failure is raised
                        // every 500 ms while it stays zero, and no trigger in the block is
                        // handled.
                        Failure_Callback?.Invoke(null, new WaferInfoArgs(ReceivedEventType.Failure_ELInvalid));
                        Thread.Sleep(500);
                    }
                    else
                    {
                        // 对准开扫推GAS，ID读取错误时清零
                        if ((byte)Flag.CmdTrig == _FrameRecv.TRG_HalmData)
                        {
                            // Each trigger is compared with CmdTrig (1). TRG_HalmData is byte 0 of
                            // the block, so it sits at offset 0 of word start. Writing
                            // StatusPhotoing (0) there before raising the event means the next
                            // poll sees it clear unless the PLC sets it again.
                            _baseFins.UpdateDataWriteBit(start, 0, (byte)Flag.StatusPhotoing);
                            Trig_Callback_HalmData?.Invoke(null, new WaferInfoArgs(_FrameRecv.WaferID_HalmData, _FrameRecv.BinNum_ELCamera));
                        }

                        // 对准开扫推EL，ID读取错误时清零
                        if ((byte)Flag.CmdTrig == _FrameRecv.TRG_ELCamera)
                        {
                            // TRG_ELCamera is byte 1, the second half of word start, hence offset
                            // 8.
                            _baseFins.UpdateDataWriteBit(start, 8, (byte)Flag.StatusPhotoing);
                            Trig_Callback_ELCamera?.Invoke(null, new WaferInfoArgs(_FrameRecv.WaferID_ELCamera, _FrameRecv.BinNum_ELCamera));
                        }

                        // 搬送完了
                        if ((byte)Flag.CmdTrig == _FrameRecv.TRG_OK)
                        {
                            // OK, NG1 and NG2 form one else-if chain, so at most one Handle event
                            // is raised per poll, with OK checked first. Their bytes 2, 3 and 4
                            // sit at offsets 0 and 8 of word start+1 and offset 0 of word start+2,
                            // and all three are cleared whichever one fired.
                            _baseFins.UpdateDataWriteBit((ushort)(start+1), 0, 0x00);
                            _baseFins.UpdateDataWriteBit((ushort)(start+1), 8, 0x00);
                            _baseFins.UpdateDataWriteBit((ushort)(start+2), 0, 0x00);
                           
                            Trig_Callback_Handle?.Invoke(null, new WaferInfoArgs(ReceivedEventType.Handle_OK));
                        }
                        else if ((byte)Flag.CmdTrig == _FrameRecv.TRG_NG1)
                        {
                            _baseFins.UpdateDataWriteBit((ushort)(start + 1), 0, 0x00);
                            _baseFins.UpdateDataWriteBit((ushort)(start + 1), 8, 0x00);
                            _baseFins.UpdateDataWriteBit((ushort)(start + 2), 0, 0x00);
                           
                            Trig_Callback_Handle?.Invoke(null, new WaferInfoArgs(ReceivedEventType.Handle_NG1));
                        }
                        else if ((byte)Flag.CmdTrig == _FrameRecv.TRG_NG2)
                        {
                            _baseFins.UpdateDataWriteBit((ushort)(start + 1), 0, 0x00);
                            _baseFins.UpdateDataWriteBit((ushort)(start + 1), 8, 0x00);
                            _baseFins.UpdateDataWriteBit((ushort)(start + 2), 0, 0x00);
                           
                            Trig_Callback_Handle?.Invoke(null, new WaferInfoArgs(ReceivedEventType.Handle_NG2));
                        }

                        // 内边检活动
                        if ((byte)Flag.CmdTrig == _FrameRecv.TRG_HalmBIN)
                        {
                            // TRG_HalmBIN is byte 28 of the block: 28 / 2 gives word 14, and an
                            // even byte gives offset 0, so start+14 at offset 0.
                            _baseFins.UpdateDataWriteBit((ushort)(start + 14), 0, 0x00);
                            Trig_Callback_HalmBIN?.Invoke(null, new WaferInfoArgs(_FrameRecv.WaferID_HalmBIN,_FrameRecv.BinNum_HalmBIN));                    
                        }

                        // About 20 ms between polls while reads succeed.
                        Thread.Sleep(20);
                    }
                }
            }
        }

        #endregion

        public void InitEvent()
        {
            ushort start = (ushort)FinsSettings.StartRecvAddr;
            // The six calls use offsets 0 to 40 in steps of 8 from the first receive word, a
            // 48-bit span that matches FinsRecv bytes 0–5: the five trigger bytes and
            // TRG_NGELInval.
            _baseFins.UpdateDataWriteBit(start, 0, 0x00);
            _baseFins.UpdateDataWriteBit(start, 8, 0x00);

            _baseFins.UpdateDataWriteBit(start, 16, 0x00);
            _baseFins.UpdateDataWriteBit(start, 24, 0x00);
            _baseFins.UpdateDataWriteBit(start, 32, 0x00);
            _baseFins.UpdateDataWriteBit(start, 40, 0x00);
        }
    }
}
