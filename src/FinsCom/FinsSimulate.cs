/*
 * Simulates the PLC link for testing. A singleton owns a control window whose settings and flags
 * drive a background thread, which sleeps for configurable times and raises wafer trigger, failure
 * and handling events in place of received frames. Connect shows the window and starts the thread;
 * Close saves the window values to user settings and stops it. Wafer IDs travel as space-separated
 * hex strings, are parsed into 10-byte arrays for the events, and after each cycle the ID in the
 * window is advanced by one digit.
 */
using System;
using System.Threading;

namespace FinsCom
{
    /// <summary>
    /// FINS通信シミュレータクラス
    /// </summary>
    public class FinsSimulate : IFins
    {
        #region "Member Variant"
        private static FinsSimulate _instance = null;
        private WindowFinsSimulate _window = null;

        /// <summary>
        /// One-shot requests: the receive thread clears each flag when it handles it, so setting
        /// one produces a single cycle or event.
        /// </summary>
        public bool GetInspectionTrigger = false;
        public bool GetLocationTrigger = false;

        /// <summary>
        /// Read by the receive thread on every pass; UDPError takes precedence over ELInval, and
        /// both suppress triggers while set.
        /// </summary>
        public bool LoopTrigger = false;
        public bool GetOK = false;
        public bool GetNG1 = false;
        public bool GetNG2 = false;
        public bool ELInval = false;
        public bool UDPError = false;
        /// <summary>
        /// Delays in milliseconds passed to Thread.Sleep by the receive thread; 0 gives no delay.
        /// </summary>
        public Int16 CV1Time = 0;
        public Int16 PhotoTime = 0;
        public Int16 CV2Time = 0;
        public string WaferIdStr = "";
        public Int16 BinNumber = 0;

        System.Threading.Thread _recvThread = null;
        bool _recvLoop = false;
        bool bConnected = false;

        public bool AutoTrig = false;

        /// <summary>
        /// Keeps the last parsed wafer IDs; loop mode advances the window ID from WaferID_ELCamera.
        /// </summary>
        private FinsRecv _FrameRecv = new FinsRecv();

        public event EventHandler<WaferInfoArgs> Failure_Callback = null;
        public event EventHandler<WaferInfoArgs> Trig_Callback_Handle;
        public event EventHandler<WaferInfoArgs> Trig_Callback_HalmData;
        public event EventHandler<WaferInfoArgs> Trig_Callback_HalmBIN;
        public event EventHandler<WaferInfoArgs> Trig_Callback_ELCamera;
        #endregion

        #region "Public Function"
        private FinsSimulate(bool autoTrig)
        {
            AutoTrig = autoTrig;
            _window = new WindowFinsSimulate();
        }

        /// <summary>
        /// autoTrig is applied only when the first instance is created; later calls return that
        /// instance and ignore the argument.
        /// </summary>
        public static IFins GetInstance(bool autoTrig)
        {
            if (_instance == null)
            {
                _instance = new FinsSimulate(autoTrig); ;
            }
            return _instance;
        }

        public void SetTransportOK(SendedEventType CamId)
        {
            // BeginInvoke queues the label update on the window's UI thread and returns without
            // waiting. Any id other than InspectionCam updates the position label.
            _window.BeginInvoke(new Action(() =>
            {
                if (CamId == SendedEventType.InspectionCam)
                {
                    _window.lblInspectionTransportOK.Text = "OK : " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss(fff)");
                }
                else
                {
                    _window.lblPositionTransportOK.Text = "OK : " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss(fff)");
                }
            }));
        }

        public void SetWaferResult(SendedEventType CamId, byte[] WaferIdAry, byte Class1, byte Class2, byte Class3, byte Class4, Int16 binNumber, Int16 softRunning)
        {
            // Software-running status has no label, so it is dropped before any UI work is queued.
            if (CamId == SendedEventType.PCSoftRunningStatus)
            {
                return;
            }

            _window.BeginInvoke(new Action(() =>
            {
                // Inside the InspectionCam branch this is always 1 and inside the PositionCam
                // branch always 0; ids matching neither branch change nothing.
                byte camid = (byte)(CamId == SendedEventType.PositionCam ? 0 : 1);
                if (CamId == SendedEventType.InspectionCam)
                {
                    _window.lblInspectionResult.Text = "RES = 1;" + "\n"
                             + "Class1 = " + ByteToString(Class1) + "\n"
                             + "Class2 = " + ByteToString(Class2) + "\n"
                             + "Class3 = " + ByteToString(Class3) + "\n"
                             + "Reserved = " + ByteToString(Class4) + "\n"
                             + "CameID = " + ByteToString(camid) + "\n"
                             + "WaferId = " + BytesToString(WaferIdAry) + "\n"
                             + "Bin = " + binNumber + "\n"
                             + "SoftRunning = " + softRunning;
                }
                else if (CamId == SendedEventType.PositionCam)
                {
                    _window.lblPositionResult.Text = "RES = 1;" + "\n"
                             + "Class1 = " + ByteToString(Class1) + "\n"
                             + "Class2 = " + ByteToString(Class2) + "\n"
                             + "Class3 = " + ByteToString(Class3) + "\n"
                             + "Reserved = " + ByteToString(Class4) + "\n"
                             + "CameID = " + ByteToString(camid) + "\n"
                             + "WaferId = " + BytesToString(WaferIdAry) + "\n"
                             + "Bin = " + binNumber + "\n"
                             + "SoftRunning = " + softRunning;
                }
            }));
        }

        /// <summary>
        /// The addresses and ports are not used; the connection is only marked as open. With
        /// AutoTrig the window is shown and then hidden, and loop mode is selected so triggers
        /// repeat without operator input.
        /// </summary>
        public bool Connect(string ipPLC, int portPLC, string ipLocal, int PortLocal)
        {
            bConnected = true;
            _window.Show();

            if (AutoTrig)
            {
                _window.rdoLoopTrigger.Checked = true;
                LoopTrigger = true;
                _window.Hide();
            }
            else
                _window.rdoLoopTrigger.Checked = false;

            startRecvThread();
            return true;
        }

        public void Close()
        {
            // Saves the window values before stopping, so the next session starts with the last
            // wafer ID and timings.
            FinsTCP.Properties.Settings.Default.WaferIDStr = _window.txtWaferID.Text;
            FinsTCP.Properties.Settings.Default.CV1Time = Convert.ToInt32(_window.numCV1Time.Value);
            FinsTCP.Properties.Settings.Default.PhotoTime = Convert.ToInt32(_window.numPhotoTime.Value);
            FinsTCP.Properties.Settings.Default.CV2Time = Convert.ToInt32(_window.numCV2Time.Value);

            FinsTCP.Properties.Settings.Default.Save();

            // The thread sees this only at the top of its next pass, possibly after its sleeps,
            // and only then clears bConnected.
            _recvLoop = false;
            _window.Hide();
            LoopTrigger = false;
            ELInval = false;

            _window.StopLoop();

            _window.rdoELInval.Checked = false;
        }

        public bool Connected
        {
            // Stays true after Close until the receive thread has actually exited.
            get { return bConnected; }
        }

        public string GetLocalIP()
        {
            return "127.0.0.1";
        }
        #endregion
        #region"Thread"

        private void startRecvThread()
        {
            // Guarded by _recvLoop, so calling Connect while the thread runs does not start a
            // second one.
            if (_recvLoop == false)
            {
                _recvLoop = true;
                _recvThread = new System.Threading.Thread(new System.Threading.ThreadStart(recvThread));
                _recvThread.IsBackground = true;
                _recvThread.Start();
            }
        }

        //トリガー受信スレッド
        private void recvThread()
        {
            // Each pass handles one state in priority order: UDP error, EL invalid, then a trigger
            // cycle followed by at most one handling result.
            while (true)
            {
                if (this._recvLoop == false)
                {
                    bConnected = false;
                    return;
                }

                if (UDPError)
                {
                    Failure_Callback?.Invoke(null, new WaferInfoArgs(ReceivedEventType.Failure_UDPError));
                    Thread.Sleep(1000);
                }
                else if (ELInval)
                {
                    Failure_Callback?.Invoke(null, new WaferInfoArgs(ReceivedEventType.Failure_ELInvalid));
                    Thread.Sleep(500);
                }
                else
                {
                    if (LoopTrigger)
                    {
                        // Loop mode sends both triggers each pass with the same ID parsed from
                        // WaferIdStr, spaced by the three delays.
                        System.Threading.Thread.Sleep(CV1Time);   // CV1速さ
                        _FrameRecv.WaferID_HalmData = strToHexByte(WaferIdStr, 10);
                        Trig_Callback_HalmData?.Invoke(null, new WaferInfoArgs(_FrameRecv.WaferID_HalmData, BinNumber));

                        //Wafer ID 更新。 テストの為に、
                        System.Threading.Thread.Sleep(PhotoTime);  // Location 処理時間
                        _FrameRecv.WaferID_ELCamera = strToHexByte(WaferIdStr, 10);
                        Trig_Callback_ELCamera?.Invoke(null, new WaferInfoArgs(_FrameRecv.WaferID_ELCamera, BinNumber));

                        System.Threading.Thread.Sleep(CV2Time);   // CV2速さ

                        // Invoke waits for the UI thread, so the incremented ID is in the text box
                        // before the next pass starts.
                        _window.Invoke(new Action(() =>
                        {
                            byte[] arry = IncreaseByteArray(_FrameRecv.WaferID_ELCamera);
                            _window.txtWaferID.Text = BytesToString(arry).TrimEnd();
                        }));
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(CV1Time);   // CV1速さ

                        // Set when either trigger fired, so the ID advances once per pass even if
                        // both fired.
                        bool Wafer_Increase = false;

                        if (GetLocationTrigger)
                        {
                            GetLocationTrigger = false;

                            _FrameRecv.WaferID_HalmData = strToHexByte(WaferIdStr, 10);
                            Trig_Callback_HalmData?.Invoke(null, new WaferInfoArgs(_FrameRecv.WaferID_HalmData, BinNumber));

                            System.Threading.Thread.Sleep(PhotoTime);    // Location 処理時間

                            Wafer_Increase = true;
                        }

                        if (GetInspectionTrigger)
                        {
                            GetInspectionTrigger = false;

                            _FrameRecv.WaferID_ELCamera = strToHexByte(WaferIdStr, 10);
                            Trig_Callback_ELCamera?.Invoke(null, new WaferInfoArgs(_FrameRecv.WaferID_ELCamera, BinNumber));

                            System.Threading.Thread.Sleep(CV2Time);   // CV2速さ

                            Wafer_Increase = true;
                        }

                        if (Wafer_Increase)
                        {
                            _window.Invoke(new Action(() =>
                            {
                                // Increments the string in WaferIdStr rather than _FrameRecv, so
                                // the ID advances even if only the location trigger ran.
                                byte[] ary2 = strToHexByte(WaferIdStr, 10);
                                byte[] arry = IncreaseByteArray(ary2);
                                _window.txtWaferID.Text = BytesToString(arry).TrimEnd();
                            }));
                        }
                    }

                    // Checked in the order OK, NG1, NG2; only the first set flag is sent per pass
                    // and the others wait for later passes.
                    if (GetOK)
                    {
                        GetOK = false;
                        Trig_Callback_Handle?.Invoke(null, new WaferInfoArgs(ReceivedEventType.Handle_OK));
                    }
                    else if (GetNG1)
                    {
                        GetNG1 = false;
                        Trig_Callback_Handle?.Invoke(null, new WaferInfoArgs(ReceivedEventType.Handle_NG1));
                    }
                    else if (GetNG2)
                    {
                        GetNG2 = false;
                        Trig_Callback_Handle?.Invoke(null, new WaferInfoArgs(ReceivedEventType.Handle_NG2));
                    }
                }
            }
        }
        #endregion

        #region "トリガーデータ変換"
        /// <summary>
        /// 一つのbyteを文字列にフォーマット
        /// </summary>
        /// <param name="InByte"></param>
        /// <returns></returns>
        public static string ByteToString(Byte InByte)
        {
            // Two uppercase hex digits and a trailing space, e.g. 10 gives "0A ".
            return String.Format("{0:X2} ", InByte);
        }

        /// <summary>
        /// byte配列を文字列に変換
        /// </summary>
        /// <param name="InBytes"></param>
        /// <returns></returns>
        public static string BytesToString(byte[] InBytes)
        {
            // Null gives an empty string. Each byte is written as ByteToString does, e.g. {0x30,
            // 0x31} gives "30 31 ", hence the TrimEnd by callers; strToHexByte reads this format
            // back.
            String TmpString = "";
            if (InBytes != null)
            {
                foreach (byte data in InBytes)
                {
                    TmpString += String.Format("{0:X2} ", data);
                }
            }

            return TmpString;
        }

        /// <summary>
        /// 16進文字列をbyte配列に変換
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        private static byte[] strToHexByte(string hexString, int bytesSize)
        {
            // Spaces are removed and an odd-length string gets a trailing "0", e.g. "30 31 3"
            // becomes "303130", giving 0x30 0x31 0x30. Convert.ToByte throws FormatException on a
            // non-hex pair.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
            { hexString += "0"; }

            // Always bytesSize long: short input leaves the remaining bytes 0, and long input
            // stops once the last byte is filled.
            byte[] returnBytes = new byte[bytesSize];

            for (int i = 0; i < hexString.Length / 2; i++)
            {
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
                if (i == bytesSize - 1) break;
            }
            return returnBytes;
        }

        /// <summary>
        /// Byte配列を1増やす　１０進表示8桁　123456 00
        /// 増える順番　456 23 01 00 → 456 23 01 01
        /// </summary>
        /// <param name="by">同じbyte配列を参照するとAccessViolationエラー</param>
        /// <returns></returns>
        private static byte[] IncreaseByteArray(byte[] by)
        {
            // Works on a copy so the caller's array, such as the one in _FrameRecv, is left
            // unchanged.
            byte[] tmp = new byte[by.Length];
            for (int i = 0; i < by.Length; i++)
            {
                tmp[i] = by[i];
            }

            // Decimal increment from the last byte: 0x30-0x38 is raised by one and the loop stops,
            // 0x39 wraps to 0x30 and carries left, other bytes are skipped. E.g. {0x31, 0x39}
            // becomes {0x32, 0x30}; all 0x39 bytes wrap to 0x30.
            for (int i = tmp.Length - 1; i >= 0; i--)
            {
                if ((tmp[i] >= 0x30) && (tmp[i] <= 0x38))
                {
                    tmp[i] = (byte)(tmp[i] + 1);
                    break;
                }
                else if (tmp[i] == 0x39)
                {
                    tmp[i] = 0x30;
                    continue;
                }
            }

            return tmp;
        }
        #endregion
    }
}
