/*
 * Wraps a single socket handle as EventArgs for a connect request on that socket. The handle is
 * required by the only constructor and stays replaceable through the setter.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ソケット接続を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSNetConnectSocketEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のポートハンドル変数のゲッター、セッター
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
        /// ソケットパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpsocketHandleId">接続対象のソケットハンドルID</param>
        public PSNetConnectSocketEventArgs(IntPtr tmpsocketHandleId)
        {
            // The handle is stored as passed; IntPtr.Zero is accepted.
            this.socketHandleId = tmpsocketHandleId;
        }
        #endregion
    }
}
