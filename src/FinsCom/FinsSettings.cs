/*
 * Plain settings object that Fins reads through its static FinsSettings field; the constructor
 * supplies the defaults.
 */
using System.Xml.Serialization;

namespace FinsCom
{
    public partial class FinsSettings
    {
        public bool UseSimulator;
        public bool UseImitateFins;     //模擬UDP情報

        //コマンド送信間隔時間
        public int UdpCommandIntervalTime;

        //接続情報
        public string FinsIP;
        public int FinsPort;
        public string LocalIP;
        public int LocalPort;

        //読み取り開始アドレス
        public int StartSendAddr;
        public int TransOkAddr;
        public int StartRecvAddr;

        public FinsSettings()
        {
            this.UseSimulator = false;
            this.UseImitateFins = false;
            this.UdpCommandIntervalTime = 15;
            this.FinsIP = "";
            this.FinsPort = 0;
            this.LocalIP = "";
            this.LocalPort = 0;
            // Defaults: results are written from word 500, the 21-word receive block is polled
            // from 600, and the transport-OK word is at 700.
            this.StartSendAddr = 500;
            this.TransOkAddr = 700;
            this.StartRecvAddr = 600;
        }

        public static string FileName = "";
    }
}
