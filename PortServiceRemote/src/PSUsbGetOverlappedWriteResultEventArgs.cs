/*
 * Carries an opened port's handle and a Wait flag for a request to fetch the result of a write, as
 * EventArgs. Per the property note, Wait chooses whether the call waits until the result is
 * available. Both values are set by the only constructor and can be replaced later.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// 書き込み処理の結果を取得する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSUsbGetOverlappedWriteResultEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のポートハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr portHandleId = IntPtr.Zero;

        /// <summary>
        /// bool論理型の可変長引数のゲッター、セッター
        /// </summary>
        private bool wait = false;

        #region プロパティ
        /// <summary>
        /// ポートからオープンで取得したポートハンドルを取得する処理です
        /// </summary>
        public IntPtr PortHandleId
        {
            get { return portHandleId; }
            set { portHandleId = value; }
        }

        /// <summary>
        /// 書き込み結果を取得する間、戻らない判定フラグを取得する処理です
        /// </summary>
        public bool Wait
        {
            // The false initial value never survives construction, because the constructor always
            // assigns the caller's flag.
            get { return wait; }
            set { wait = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpPortHandleId">ポートハンドル番号</param>
        /// <param name="tmpWait">書き込み結果を取得する間、戻らない判定フラグ</param>
        public PSUsbGetOverlappedWriteResultEventArgs(IntPtr tmpPortHandleId, bool tmpWait)
        {
            this.portHandleId = tmpPortHandleId;
            // Assigns through the Wait setter rather than the field, which has the same effect
            // because the setter only stores the value.
            this.Wait = tmpWait;
        }
        #endregion
    }
}
