/*
 * Carries what a port send needs: the handle, the data bytes, how many bytes to send and a send
 * timeout, passed as EventArgs. Unlike the socket write arguments, the timeout is a uint and comes
 * last in the constructor. All four values are set by the only constructor and can be changed
 * afterwards.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ポートへ送信を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSUsbWritePortEventArgs : EventArgs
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

        /// <summary>
        /// UInt型の可変長引数writeTimeoutのゲッター、セッター
        /// </summary>
        private uint writeTimeout = 0;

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
            // Returns the stored array reference, not a copy, so later changes to the array's
            // contents by the caller show up here.
            get { return writeBuffer; }
            set { writeBuffer = value; }
        }

        /// <summary>
        /// 送信対象のデータの長さを取得する処理です。
        /// </summary>
        public uint NumberOfBytesToWrite
        {
            // The count is independent of WriteBuffer; nothing here checks that the buffer is
            // non-null or that the count is at most WriteBuffer.Length.
            get { return numberOfBytesToWrite; }
            set { numberOfBytesToWrite = value; }
        }

        /// <summary>
        /// 送信タイムアウト値を取得する処理です。
        /// </summary>
        public uint WriteTimeout
        {
            // The timeout is a uint, 0 to 4294967295, so negatives cannot be expressed.
            get { return writeTimeout; }
            set { writeTimeout = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpPortHandleId">送信対象のポートハンドル番号</param>
        /// <param name="tmpWriteBuffer">送信対象の電文</param>
        /// <param name="tmpNumberOfBytesToWrite">送信対象の電文の長さ</param>
        /// <param name="tmpWriteTimeout">送信タイムアウト値</param>
        public PSUsbWritePortEventArgs(IntPtr tmpPortHandleId, byte[] tmpWriteBuffer, uint tmpNumberOfBytesToWrite, uint tmpWriteTimeout)
        {
            // Parameter order is handle, buffer, count, timeout. Count and timeout are both uint,
            // so swapping them still compiles.
            this.portHandleId = tmpPortHandleId;
            this.writeBuffer = tmpWriteBuffer;
            this.numberOfBytesToWrite = tmpNumberOfBytesToWrite;
            this.writeTimeout = tmpWriteTimeout;
        }
        #endregion
    }
}
