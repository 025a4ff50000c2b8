namespace FinsCom
{
    /// <summary>
    /// FINS共通の処理
    /// </summary>
    public class BaseFins
    {
        /// <summary>
        /// Every read and write goes through this lock, so calls from different threads never
        /// interleave their frames.
        /// </summary>
        private object _lockObj = new object();

        /// <summary>
        /// 接続
        /// </summary>
        /// <returns></returns>
        public virtual bool Connect(string ipAddrRemote, int portRemote, string ipAddrLocal, int portLocal)
        {
            // The base class does no I/O and always reports success; derived classes override
            // this.
            return true;
        }

        /// <summary>
        /// 切断
        /// </summary>
        public virtual void Close()
        {
        }

        /// <summary>
        /// フレームを読み取る(Word単位)
        /// </summary>
        /// <param name="readStart">読み取りの開始アドレス</param>
        /// <param name="readLength">読み取りのWORD長</param>
        /// <param name="readAFrame">データが返ってきたか</param>
        /// <returns>返ってきたデータ</returns>
        public byte[] UpdateDataRead(ushort readStart, ushort readLength, out bool readAFrame)
        {
            // The buffer is sized in bytes at two per word, e.g. readLength 5 gives 10 bytes.
            byte[] rdata = new byte[readLength * 2];
            lock (this._lockObj)
            {
                readAFrame = this.ReadMemoryArea(FinsArea.Word_DM, readStart, readLength, ref rdata);
            }
            // This swaps the bytes of each word in place, e.g. 12 34 becomes 34 12.
            Swap16(rdata);
            return rdata;
        }

        /// <summary>
        /// フレームを送る(Bit単位)
        /// </summary>
        /// <param name="startAddr">送る項目開始アドレス</param>
        /// <param name="bitAddr">ビット指定</param>
        /// <param name="sendData">送る値 1か0</param>
        /// <returns>成功したら true　それ以外は、false</returns>
        public bool UpdateDataWriteBit(ushort startAddr, byte bitAddr, byte sendData)
        {
            lock (this._lockObj)
            {
                // One byte holding 1 or 0 is written, and bitAddr selects the bit within the word
                // at startAddr.
                if (this.WriteMemoryArea(FinsArea.Bit_DM, startAddr, 1, new byte[] { sendData }, bitAddr) == false) //ビット書き込み
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// フレームを送る(Word単位)
        /// </summary>
        /// <param name="startAddr">送る項目開始アドレス</param>
        /// <param name="writeLenght">送る長さ(Word)</param>
        /// <param name="sendData">送るデータ</param>
        /// <returns>成功したら true 失敗したら false</returns>
        public bool UpdateDataWrite(ushort startAddr, ushort writeLenght, byte[] sendData)
        {
            lock (this._lockObj)
            {
                // The data is cloned first because Swap16 works in place, and the caller's array
                // must keep its original byte order.
                sendData = (byte[])sendData.Clone();
                Swap16(sendData);
                if (this.WriteMemoryArea(FinsArea.Word_DM, startAddr, writeLenght, sendData, 0) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Finsのメモリエリア読み取り
        /// </summary>
        /// <param name="finsArea">Finsエリア</param>
        /// <param name="startAdd">開始アドレス</param>
        /// <param name="Length">読み取る長さ</param>
        /// <param name="data">返ってきたデータ</param>
        /// <returns>読んだらtrue </returns>
        protected virtual bool ReadMemoryArea(FinsArea finsArea, ushort startAdd, ushort Length, ref byte[] data)
        {
            // The base class does no I/O and always reports success; derived classes override
            // this.
            return true;
        }

        /// <summary>
        /// Finsのメモリエリア書き込み
        /// </summary>
        /// <param name="finsArea">書き込まれるエリア</param>
        /// <param name="startAdd">書き込まれる開始アドレス</param>
        /// <param name="Length">書き込まれる長さ</param>
        /// <param name="Data">書き込まれるデータ</param>
        /// <returns>成功したら true</returns>
        protected virtual bool WriteMemoryArea(FinsArea finsArea, ushort startAdd, ushort Length, byte[] Data, byte bit = 0)
        {
            return true;
        }

        /// <summary>
        /// Byteの上位・下位を入れ替える
        /// </summary>
        /// <param name="Data"></param>
        private void Swap16(byte[] Data)
        {
            byte ch;
            // Data.Length must be even, or the last pair indexes past the end and throws
            // IndexOutOfRangeException.
            for (int i = 0; i < Data.Length; i += 2)
            {
                ch = Data[i];
                Data[i] = Data[i + 1];
                Data[i + 1] = ch;
            }
        }
    }
}
