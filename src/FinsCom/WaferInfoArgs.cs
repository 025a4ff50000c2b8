/*
 * Event payload built either from raw wafer ID bytes with a bin number or from an event code
 * alone.
 */
using System;

namespace FinsCom
{
    /// <summary>
    /// WaferID发送事件参数
    /// </summary>
    public class WaferInfoArgs : System.EventArgs
    {
        public byte[] WaferIdAry = null;

        /// <summary>
        /// 字符形式
        /// </summary>
        public string WaferIdStr = "";
        public short BinNumber = 0;
        public ReceivedEventType EventType = ReceivedEventType.Handle_OK;

        public bool IsDuplicateID = false;
        public bool IsLast = false;


        public WaferInfoArgs(byte[] WaferByte, short binNumber = 0)
        {
            WaferIdAry = WaferByte;
            // Each byte becomes the char with the same code, zero bytes included, so a 10-byte ID
            // always gives a 10-char string; WaferByte must not be null.
            for (int i = 0; i < WaferByte.Length; i++)
            {
                WaferIdStr += Convert.ToChar(WaferByte[i]).ToString();
            }
            BinNumber = binNumber;
        }

        public WaferInfoArgs(ReceivedEventType eventType)
        {
            // Leaves WaferIdAry null and WaferIdStr empty.
            EventType = eventType;
        }
    }
}
