/*
 * Holds the enums shared by the transports and Fins: byte offsets in simulator frames, flag values
 * compared with polled bytes, and the event codes carried in WaferInfoArgs.
 */
namespace FinsCom
{
    /// <summary>
    /// FINS指令里各项代表的含义
    /// </summary>
    public enum ReceiveCmdAddress
    {
        /// <summary>
        /// Byte index of the command in a received simulator frame, offset 3 of ImitateFinsRecv.
        /// </summary>
        CMD = 3            // D200.00 命令
    }

    /// <summary>
    /// Byte indexes at which UdpImitateFins places values in its outgoing 1024-byte buffer.
    /// </summary>
    public enum SendCmdAddress
    {
        CMD = 1,          // D200.00 结果比往上料机 0：OK  1：NG
        Status = 2,
        Class1 = 11,       // D200.01   1:NG級 2:OK
        Class2 = 12,      // D200.02 リザーブ
        WaferID = 34,     // D201～D205
    }

    /// <summary>
    /// CmdContent 和 Status 内容
    /// </summary>
    public enum Flag
    {
        /// <summary>
        /// CMD 命令里代表的意义
        /// </summary>
        CmdOnLine = 1,
        /// <summary>
        /// Members share values: CmdOnLine equals CmdTrig (1), and StatusPhotoed, Class10K and
        /// Class2OK are also 1, so comparisons go by number only.
        /// </summary>
        CmdTrig = 1,

        /// <summary>
        /// Status 状态量里代表的意义
        /// </summary>
        StatusPhotoing = 0,
        StatusPhotoed = 1,
        StatusResult = 2,
        StatusResultClear = 3,
        Class10K = 1,
        Class1NG = 2,
        Class2OK = 1,
        Class2NG = 2
    }


    /// <summary>
    /// 内装发给机器的触发器
    /// </summary>
    public enum SendedEventType
    {
        /// <summary>
        /// 对位置摄像头写完数据
        /// </summary>
        PositionCam = 0,

        /// <summary>
        /// EL摄像头写完数据
        /// </summary>
        InspectionCam = 1,

        /// <summary>
        /// Fins sends RES 0 for this value and RES 1 for the two camera values.
        /// </summary>
        PCSoftRunningStatus = 2
    }

    /// <summary>
    /// 机器发给内装的触发器
    /// </summary>
    public enum ReceivedEventType
    {
        // eFA做完后向机器发来trigger W136.0 0:检测正常 ID也正确
        Handle_OK = 000,

        // ▲FA判断NG1做完后会知照机器发trigger W136.8 1:检测不合格
        Handle_NG1 = 001,
        // ▲FA判断NG2做完后向机器发trigger W137.0 2：worksheet相关错误
        Handle_NG2 = 002,

        // 以下Coordinator框架而定，但是不使用，实际的框架没有改变
        Handle_N0 = 003,
        /// <summary>
        /// C# has no octal literals, so these leading zeros are plain decimal: 010 is ten.
        /// </summary>
        Handle_N1 = 004,
        Handle_N2 = 005,
        Handle_N3 = 006,
        Handle_N4 = 007,
        Handle_N5 = 008,
        Handle_N6 = 009,
        Handle_N7 = 010,
        Handle_N8 = 011,
        Handle_N9 = 012,

        // 现场写信号给A公司做皮膜忘れ/Carrier膜とspecfile的关系时--以下内装状态加N （+13）
        Button_N0 = 013,
        /// <summary>
        /// Button_Nk equals k + 13, so Button_N49 is 62.
        /// </summary>
        Button_N1 = 014,
        Button_N2 = 015,
        Button_N3 = 016,
        Button_N4 = 017,
        Button_N5 = 018,
        Button_N6 = 019,
        Button_N7 = 020,
        Button_N8 = 021,
        Button_N9 = 022,
        Button_N10 = 023,
        Button_N11 = 024,
        Button_N12 = 025,
        Button_N13 = 026,
        Button_N14 = 027,
        Button_N15 = 028,
        Button_N16 = 029,
        Button_N17 = 030,
        Button_N18 = 031,
        Button_N19 = 032,
        Button_N20 = 033,
        Button_N21 = 034,
        Button_N22 = 035,
        Button_N23 = 036,
        Button_N24 = 037,
        Button_N25 = 038,
        Button_N26 = 039,
        Button_N27 = 040,
        Button_N28 = 041,
        Button_N29 = 042,
        Button_N30 = 043,
        Button_N31 = 044,
        Button_N32 = 045,
        Button_N33 = 046,
        Button_N34 = 047,
        Button_N35 = 048,
        Button_N36 = 049,
        Button_N37 = 050,
        Button_N38 = 051,
        Button_N39 = 052,
        Button_N40 = 053,
        Button_N41 = 054,
        Button_N42 = 055,
        Button_N43 = 056,
        Button_N44 = 057,
        Button_N45 = 058,
        Button_N46 = 059,
        Button_N47 = 060,
        Button_N48 = 061,
        Button_N49 = 062,

        /// <summary>
        /// ERR返回外装后外装会通知给机器和USER A做为异常协议的错误
        /// </summary>
        Failure_ELInvalid = 100,

        Failure_UDPError = 200
    }
}
