/*
 * Holds an opened port's handle, the bytes to send and the number of bytes to send, as EventArgs.
 * No timeout is carried in this variant. The only constructor sets all three values, and the
 * setters allow them to be replaced.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ポートへ送信を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSWritePortEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のポートハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr portHandleId = IntPtr.Zero;

        /// <summary>
        /// バイト型の配列引数のゲッター、セッター
        /// </summary>
        private byte[] writeBuffer = null;

        /// <summary>
        /// UInt型の可変長引数のゲッター、セッター
        /// </summary>
        private uint numberOfBytesToWrite = 0;

        #region プロパティ
        /// <summary>
        /// ポートからオープンで取得したポートハンドルを取得する処理です
        /// </summary>
        public IntPtr PortHandleId
        {
            get { return portHandleId; }
            set { portHandleId = value; }
        }

        /// <summary>
        /// 送信対象のデータを設定する処理です。
        /// </summary>
        public byte[] WriteBuffer
        {
            // The getter hands out the stored array reference itself, so any change to its
            // contents after construction is visible to readers.
            get { return writeBuffer; }
            set { writeBuffer = value; }
        }

        /// <summary>
        /// 送信対象のデータの長さを取得する処理です。
        /// </summary>
        public uint NumberOfBytesToWrite
        {
            // The count is held separately from the buffer; nothing here ties it to
            // WriteBuffer.Length or rejects a null buffer.
            get { return numberOfBytesToWrite; }
            set { numberOfBytesToWrite = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpPortHandleId">送信対象のポートハンドル番号</param>
        /// <param name="tmpWriteBuffer">送信対象の電文</param>
        /// <param name="tmpNumberOfBytesToWrite">送信対象の電文の長さ</param>
        public PSWritePortEventArgs(IntPtr tmpPortHandleId, byte[] tmpWriteBuffer, uint tmpNumberOfBytesToWrite)
        {
            // The caller's array reference is kept as is, not copied, and no argument is
            // validated.
            this.portHandleId = tmpPortHandleId;
            this.writeBuffer = tmpWriteBuffer;
            this.numberOfBytesToWrite = tmpNumberOfBytesToWrite;
        }
        #endregion
    }
}
