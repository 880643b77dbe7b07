/*
 * Carries everything a send on a socket needs: the socket handle, a send timeout, the data bytes
 * and how many of them to send. It is passed as EventArgs. The only constructor sets all four
 * values, and each can be replaced afterwards through its setter.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ソケットへ送信を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSNetWriteSocketEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のソケットハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr socketHandleId = IntPtr.Zero;

        /// <summary>
        /// バイト型の配列引数のゲッター、セッター
        /// </summary>
        private byte[] writeBuffer = null;

        /// <summary>
        /// UInt型の可変長引数のゲッター、セッター
        /// </summary>
        private uint numberOfBytesToWrite = 0;

        /// <summary>
        /// Int型の可変長引数writeTimeoutのゲッター、セッター
        /// </summary>
        private int writeTimeout = 0;

        #region プロパティ
        /// <summary>
        /// ソケットからオープンで取得したソケットハンドルを取得する処理です
        /// </summary>
        public IntPtr SocketHandleId
        {
            get { return socketHandleId; }
            set { socketHandleId = value; }
        }

        /// <summary>
        /// ソケット送信タイムアウト値を取得する処理です。
        /// </summary>
        public int WriteTimeout
        {
            // WriteTimeout is a signed int here, unlike the uint write timeout of the USB write
            // arguments, so negative values are accepted and stored.
            get { return writeTimeout; }
            set { writeTimeout = value; }
        }

        /// <summary>
        /// 送信対象のデータを設定する処理です。
        /// </summary>
        public byte[] WriteBuffer
        {
            // The getter returns the stored array reference itself, so changes a caller makes to
            // the array's contents after construction are seen by any later reader of WriteBuffer.
            get { return writeBuffer; }
            set { writeBuffer = value; }
        }

        /// <summary>
        /// 送信対象のデータの長さを取得する処理です。
        /// </summary>
        public uint NumberOfBytesToWrite
        {
            // The count is held independently of WriteBuffer; nothing here ensures that the buffer
            // is non-null or that the count is at most WriteBuffer.Length.
            get { return numberOfBytesToWrite; }
            set { numberOfBytesToWrite = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ソケットパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpSocketHandleId">送信対象のソケットハンドル番号</param>
        /// <param name="tmpWriteTimeout">送信タイムアウト値</param>
        /// <param name="tmpWriteBuffer">送信対象の電文</param>
        /// <param name="tmpNumberOfBytesToWrite">送信対象の電文の長さ</param>
        public PSNetWriteSocketEventArgs(IntPtr tmpSocketHandleId, int  tmpWriteTimeout, byte[] tmpWriteBuffer, uint tmpNumberOfBytesToWrite)
        {
            // Goes through the SocketHandleId setter rather than the field, which has the same
            // effect because the setter only assigns.
            this.SocketHandleId = tmpSocketHandleId;
            this.writeTimeout = tmpWriteTimeout;
            // Stores the caller's array reference, not a copy, and a null array is accepted.
            this.writeBuffer = tmpWriteBuffer;
            this.numberOfBytesToWrite = tmpNumberOfBytesToWrite;
        }
        #endregion
    }
}
