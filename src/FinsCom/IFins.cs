/*
 * Declares the public contract of the PLC link and the FINS memory-area codes used in read and
 * write frames.
 */
using System;

namespace FinsCom
{
    /// <summary>
    /// Implemented by Fins and reached through Fins.GetInstance; the five events report polled
    /// triggers and read failures.
    /// </summary>
    public interface IFins
    {
        event EventHandler<WaferInfoArgs> Failure_Callback;
        event EventHandler<WaferInfoArgs> Trig_Callback_HalmData;
        event EventHandler<WaferInfoArgs> Trig_Callback_ELCamera;
        event EventHandler<WaferInfoArgs> Trig_Callback_Handle;
        event EventHandler<WaferInfoArgs> Trig_Callback_HalmBIN;

        /// <summary>
        /// 写入传送上料机的结果
        /// </summary>
        /// <param name="CamId"></param>
        void SetTransportOK(SendedEventType CamId);

        /// <summary>
        /// 设置Wafer发送的内容：检测结果（DC结果，WL结果，ID是否读取正常等）
        /// </summary>
        /// <param name="WaferIdAry"></param>
        /// <param name="Class3"></param>
        /// <param name="binNumber"></param>
        void SetWaferResult(SendedEventType CamId, byte[] WaferIdAry, byte Class1, byte Class2, byte Class3, byte Class4, short binNumber, short softRunning);

        /// <summary>
        /// 非Test模式调用
        /// </summary>
        /// <param name="ipPLC"></param>
        /// <param name="portPLC"></param>
        /// <param name="ipLocal"></param>
        /// <param name="PortLocal"></param>
        /// <returns></returns>
        bool Connect(string ipPLC, int portPLC, string ipLocal, int PortLocal);

        void Close();

    }

    /// <summary>
    /// The value goes into the area byte of each read or write frame; for Bit_ codes the write
    /// methods send one data byte per item, for the others two bytes per word.
    /// </summary>
    public enum FinsArea
    {
        Bit_CIO = 0x30,
        Bit_WR = 0x31,
        Bit_HR = 0x32,
        Bit_AR = 0x33,

        Word_CIO = 0xB0,
        Word_WR = 0xB1,
        Word_HR = 0xB2,
        Word_AR = 0xB3,

        Bit_DM = 0x02,
        Word_DM = 0x82
    }


}
