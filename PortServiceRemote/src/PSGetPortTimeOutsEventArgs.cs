/*
 * Wraps the handle of an opened port as EventArgs for a request to read that port's timeout
 * values. The single constructor requires the handle, and the setter can still replace it
 * afterwards.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ポートのタイムアウト値取得を行う場合に必要なパラメータクラスです。
    /// </summary>
    public class PSGetPortTimeOutsEventArgs : EventArgs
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
        public PSGetPortTimeOutsEventArgs(IntPtr tmpPortHandleId)
        {
            // The handle is stored unchanged, and nothing here rejects IntPtr.Zero.
            this.portHandleId = tmpPortHandleId;
        }
        #endregion
    }
}
