/*
 * Defines byte-exact Pack=1 layouts that are marshaled to and from PLC memory words or simulator
 * datagrams. Field order is wire order, so reordering or resizing a field shifts every later
 * offset and the word addresses Fins clears by hand.
 */
using System;
using System.Runtime.InteropServices;

namespace FinsCom
{
    /// <summary>
    /// 42 bytes, read as 21 words; the addresses RecvThread clears (start, start+1, start+2,
    /// start+14) are derived from these byte offsets.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FinsRecv
    {
        public byte TRG_HalmData;       // 内装FA从机器发来的trigger W132.0
        public byte TRG_ELCamera;       // EL摄像头从机器发来的trigger W132.8

        public byte TRG_OK;             // FA做完后向机器发来trigger W136.0
        public byte TRG_NG1;            // FA判断NG1做完后会知照机器发trigger W136.8
        public byte TRG_NG2;            // FA判断NG2做完后向机器发trigger W137.0

        public byte TRG_NGELInval;      // EL摄像头发来的Protocol错误信号

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] WaferID_HalmData; // 对准摄像头发来的ID (每个摄像头2个Word长度，倡10个字）

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] WaferID_ELCamera; // EL摄像头发来的ID (每个摄像头2个Word长度，倡10个字）

        public short BinNum_ELCamera;   // EL摄像头判断bin level W140

        public byte TRG_HalmBIN;        // 由内装FA发来判断Bin等级的trigger

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] WaferID_HalmBIN;  // 内装FA自动读取到的ID

        public short BinNum_HalmBIN;    // 内装FA判断Bin等级

        public byte Inval;              // 无效
    }

    /// <summary>
    /// 20 bytes sent as 10 words: RES 0, Class 1–3, Reserved 4, CamId 5, WaferID 6–15, BinNumber
    /// 16–17, SoftRunning 18–19, so by byte layout WaferID begins in word 3.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FinsSend
    {
        public byte RES;                // D200.00  0：OK  1：NG
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Class;            // D200.01   1:NG級 2:OK
        public byte Reserved;           // D200.03 リザーブ

        public byte CamId;              // D200.04 0:Position Cam  1:ELInspCam

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] WaferID;          // D201～D205

        /// <summary>
        /// 暂时无用，取值范围是0~99
        /// </summary>
        public  Int16 BinNumber;         // D206

        /// <summary>
        /// PC soft running status. 1 Running , 0 stop
        /// </summary>
        public Int16 SoftRunning;       // D207
    }

    /// <summary>
    /// Two bytes, one word: TOK first, then CAMId.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TransOK
    {
        public byte TOK;
        public byte CAMId;
    }

    /// <summary>
    /// 128 bytes, with CMD at offset 3, matching ReceiveCmdAddress.CMD, and WaferID at 34.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ImitateFinsRecv
    {
        public byte VendorID;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] TBEArray1;

        public byte CMD;
        
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        public byte[] TBEArray2;
                
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] WaferID;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 84)]
        public byte[] TBEArray3;
    }

    /// <summary>
    /// Also 128 bytes; CMD at 1, Status at 2 and WaferID at 34 match SendCmdAddress, while class1
    /// to class3 sit at 10, 11 and 12.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ImitateFinsSend
    {
        public byte VendorID;

        public byte CMD;


        public byte Status;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public byte[] TBEArray1;

        public byte class1;
       
        public byte class2;

        public byte class3;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
        public byte[] TBEArray2;
        
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] WaferID;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 84)]
        public byte[] TBEArray3;
    }
}
