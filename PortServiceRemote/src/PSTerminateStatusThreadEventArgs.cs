/*
 * Wraps one handle as EventArgs for a request to end the status request/response thread. Per the
 * property note, the handle is a socket handle on the socket path. The only constructor requires
 * it, and the setter can replace it.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ステータス要求応答スレッド終了指示を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSTerminateStatusThreadEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のポートハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr portHandleId = IntPtr.Zero;

        #region プロパティ
        /// <summary>
        /// ポート指定でオープンで取得したポートハンドルを取得する処理です
        /// ソケット通信の場合はソケットハンドルとなります
        /// </summary>
        public IntPtr PortHandleId
        {
            get { return portHandleId; }
            set { portHandleId = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpPortHandleId">対象のポートハンドル番号</param>
        public PSTerminateStatusThreadEventArgs(IntPtr tmpPortHandleId)
        {
            // The handle is stored as passed; IntPtr.Zero is accepted.
            this.portHandleId = tmpPortHandleId;
        }
        #endregion
    }
}
