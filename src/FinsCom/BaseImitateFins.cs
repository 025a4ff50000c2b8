/*
 * Base for a simulated receive path: UpdateDataRead allocates a readLength-byte buffer, calls the
 * overridable ReadMemoryArea under a per-instance lock so concurrent reads run one at a time, and
 * returns the buffer. Connect, Close and ReadMemoryArea only report success here, so a subclass
 * supplies the behaviour.
 */
namespace FinsCom
{
    internal class BaseImitateFins
    {
        private object _lockObj = new object();

        /// <summary>
        /// 接続
        /// </summary>
        /// <returns></returns>
        public virtual bool Connect(string ipAddrRemote, int portRemote, string ipAddrLocal, int portLocal)
        {
            return true;
        }

        /// <summary>
        /// 切断
        /// </summary>
        public virtual void Close()
        {
        }

        /// <summary>
        /// 模擬UDPで、受信を行う(Byte単位)
        /// </summary>
        /// <param name="readLength">読み取りのByte長</param>
        /// <param name="readAFrame">データが返ってきたか</param>
        /// <returns>返ってきたデータ</returns>
        public byte[] UpdateDataRead(bool issend, byte cmd, byte status, byte class1, byte class2, byte[] waferID, ushort readLength, out bool readAFrame)
        {
            byte[] rdata = new byte[readLength];
            lock (this._lockObj)
            {
                // The buffer is passed by ref, so an override may replace it; the method returns
                // whatever array rdata points to after the call.
                readAFrame = this.ReadMemoryArea(issend, cmd, status, class1, class2, waferID, readLength, ref rdata);
            }
            return rdata;
        }

        protected virtual bool ReadMemoryArea(bool issend, byte cmd, byte status, byte class1, byte class2, byte[] waferID, ushort Length, ref byte[] data)
        {
            return true;
        }
    }
}
