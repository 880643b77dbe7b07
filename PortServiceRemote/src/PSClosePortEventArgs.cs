/*
 * Carries the two values needed to close an opened port: the handle returned by the earlier open
 * and a process ID. Deriving from EventArgs lets it be passed as the argument of a standard .NET
 * event. The only constructor fills both values, and the public setters let a caller or handler
 * replace them afterwards.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ポートのクローズ処理を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSClosePortEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のポートハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr portHandleId = IntPtr.Zero;

        /// <summary>
        /// プロセスIDのゲッター、セッター
        /// </summary>
        private int processId = 0;

        #region プロパティ
        /// <summary>
        /// ポートからオープンで取得したポートハンドルを取得する処理です
        /// </summary>
        public IntPtr PortHandleId
        {
            // Returns the handle exactly as stored, which is IntPtr.Zero only if the caller passed
            // or later set zero.
            get { return portHandleId; }
            set { portHandleId = value; }
        }

        /// <summary>
        /// プロセスIDを取得する処理です
        /// </summary>
        public int ProcessId
        {
            get { return processId; }
            set { processId = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpPortHandleId">クローズ対象のポートハンドル番号</param>
        /// <param name="tmpProcessId">プロセスID</param>
        public PSClosePortEventArgs(IntPtr tmpPortHandleId, int tmpProcessId)
        {
            // Both arguments are stored as given with no check, so a zero handle or a process ID
            // of 0 is kept unchanged.
            this.portHandleId = tmpPortHandleId;
            this.processId = tmpProcessId;
        }
        #endregion
    }
}
