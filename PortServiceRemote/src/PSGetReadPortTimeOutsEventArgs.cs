/*
 * Wraps the handle of an opened port as EventArgs for a request to read the receive-side timeout
 * values of that port. The handle must be given to the only constructor and stays writable through
 * the setter.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ポート受信時のタイムアウト値取得を行う場合に必要なパラメータクラスです。
    /// </summary>
    public class PSGetReadPortTimeOutsEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のポートハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr portHandleId = IntPtr.Zero;

        #region プロパティ
        /// <summary>
        /// ポートからオープンで取得したポートハンドルを取得する処理です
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
        /// <param name="tmpPortHandleId">ポートハンドル番号</param>
        public PSGetReadPortTimeOutsEventArgs(IntPtr tmpPortHandleId)
        {
            // The handle is kept as passed, with no validation of zero or closed handles.
            this.portHandleId = tmpPortHandleId;
        }
        #endregion
    }
}
