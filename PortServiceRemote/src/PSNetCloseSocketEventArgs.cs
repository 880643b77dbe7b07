/*
 * Carries what a socket close request needs, the socket handle obtained at open time and a process
 * ID, as EventArgs. The only constructor sets both values, and the setters allow either one to be
 * replaced before a handler reads them.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ソケットのクローズ処理を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSNetCloseSocketEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のソケットハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr socketHandleId = IntPtr.Zero;

        /// <summary>
        /// プロセスIDのゲッター、セッター
        /// </summary>
        private int processId = 0;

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
        /// プロセスIDを取得する処理です
        /// </summary>
        public int ProcessId
        {
            // The process ID is a plain int, so zero or negative values are stored without any
            // check.
            get { return processId; }
            set { processId = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ソケットパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpSocketHandleId">クローズ対象のソケットハンドル番号</param>
        /// <param name="tmpProcessId">プロセスID</param>
        public PSNetCloseSocketEventArgs(IntPtr tmpSocketHandleId, int tmpProcessId)
        {
            // Both arguments are copied into the fields with no validation.
            this.socketHandleId = tmpSocketHandleId;
            this.processId = tmpProcessId;
        }
        #endregion
    }
}
