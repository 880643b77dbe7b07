/*
 * Wraps a socket handle as EventArgs for a request to set options on that socket. No option values
 * travel with it, only the handle, which the only constructor requires and the setter can replace.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ソケットのオプション情報設定を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSNetSetSocketOptionEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のソケットハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr socketHandleId = IntPtr.Zero;

        #region プロパティ
        /// <summary>
        /// ソケットからオープンで取得したソケットハンドルを取得する処理です
        /// </summary>
        public IntPtr SocketHandleId
        {
            get { return socketHandleId; }
            set { socketHandleId = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpsocketHandleId">接続対象のソケット番号</param>
        public PSNetSetSocketOptionEventArgs(IntPtr tmpsocketHandleId)
        {
            // The handle is stored as passed, with no zero check.
            this.socketHandleId = tmpsocketHandleId;
        }
        #endregion
    }
}
