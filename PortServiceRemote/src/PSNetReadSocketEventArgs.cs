/*
 * Bundles a socket handle, a receive timeout and a byte count for a read from that socket, passed
 * as EventArgs. All three values are set by the only constructor and stay writable, so a handler
 * sees whatever was last assigned.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ソケットから受信を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSNetReadSocketEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のソケットハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr socketHandleId = IntPtr.Zero;

        /// <summary>
        /// int型の可変長引数ｎのゲッター、セッター
        /// </summary>
        private int readTimeout = 0;

        /// <summary>
        /// uint型の可変長引数ｎのゲッター、セッター
        /// </summary>
        private uint numberOfBytesToRead = 0;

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
        /// ソケット受信タイムアウト値を取得する処理です。
        /// </summary>
        public int ReadTimeout
        {
            // The timeout is a signed int, so negative values are representable and stored
            // unchanged; the unit is not fixed by this type.
            get { return readTimeout; }
            set { readTimeout = value; }
        }

        /// <summary>
        /// 受信電文の長さの1バイト目を取得する処理です。
        /// </summary>
        public uint NumberOfBytesToRead
        {
            // The count is unsigned, from 0 to 4294967295, so it cannot be negative, and a zero is
            // stored as is.
            get { return numberOfBytesToRead; }
            set { numberOfBytesToRead = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ソケットパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpSocketHandleId">受信対象のソケットハンドル番号</param>
        /// <param name="tmpReadTimeout">ソケット受信タイムアウト値</param>
        /// <param name="tmpNumberOfBytesToRead">受信電文長（1バイト目）</param>
        public PSNetReadSocketEventArgs(IntPtr tmpSocketHandleId, int tmpReadTimeout, uint tmpNumberOfBytesToRead)
        {
            // The parameter order is handle, timeout, count, matching the field order; no argument
            // is checked.
            this.socketHandleId = tmpSocketHandleId;
            this.readTimeout = tmpReadTimeout;
            this.numberOfBytesToRead = tmpNumberOfBytesToRead;
        }
        #endregion
    }
}
