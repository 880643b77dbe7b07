/*
 * Holds a socket handle and a receive timeout for a check of whether received data is waiting on
 * that socket, passed as EventArgs. Both values come from the only constructor and can be changed
 * later through the setters.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// 受信データの有無のを確認する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSNetChkExistReadDataEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のソケットハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr socketHandleId = IntPtr.Zero;

        /// <summary>
        /// int型の可変長引数ｎのゲッター、セッター
        /// </summary>
        private int readTimeout = 0;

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
            // ReadTimeout is a signed int, so negative values fit and are kept unchanged; nothing
            // here checks its range or unit.
            get { return readTimeout; }
            set { readTimeout = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpSocketHandleId">確認対象のソケットハンドル番号</param>
        /// <param name="tmpReadTimeout">ソケット受信タイムアウト値</param>
        public PSNetChkExistReadDataEventArgs(IntPtr tmpSocketHandleId, int tmpReadTimeout)
        {
            // Both values are stored as given; a zero handle or a zero timeout is accepted.
            this.socketHandleId = tmpSocketHandleId;
            this.readTimeout = tmpReadTimeout;
        }
        #endregion
    }
}
