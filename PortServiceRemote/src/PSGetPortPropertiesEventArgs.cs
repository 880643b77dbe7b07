/*
 * Wraps the handle of an opened port as EventArgs for a request to read that port's properties.
 * The handle is the only value carried, it is required by the single constructor, and the setter
 * can still replace it later.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ポートのプロパティ情報を取得する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSGetPortPropertiesEventArgs : EventArgs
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
        public PSGetPortPropertiesEventArgs(IntPtr tmpPortHandleId)
        {
            // The handle is stored as passed, and IntPtr.Zero is accepted without complaint.
            this.portHandleId = tmpPortHandleId;
        }
        #endregion
    }
}
