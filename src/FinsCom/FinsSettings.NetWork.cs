/*
 * Defines the link kinds, and the local and remote addresses and ports, exchange areas, test flag
 * and link kind that FinsSettings carries.
 */
namespace FinsCom
{
    public enum NetWorkType
    {
        Tcp,
        Udp,
        UdpImitateFins
    }

    public partial class FinsSettings
    {
        public string FinsLocalIP;
        public int FinsPortLocal;

        public string FinsRemoteIP;
        public int FinsPortRemote;

        public FinsArea AreaRecv;      // 同PLC交换WaferID的存储区域。
        public FinsArea AreaSend;

        public bool TestCom;

        public NetWorkType NetWorkType;
    }
}
