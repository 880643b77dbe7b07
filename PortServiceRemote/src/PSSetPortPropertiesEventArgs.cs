/*
 * Pairs an opened port's handle with a DCB value for a request to set that port's properties, as
 * EventArgs. Both values are set by the only constructor and stay replaceable through the setters.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ポートのプロパティ情報設定を行う場合に必要なパラメータクラスです。
    /// </summary>
    public class PSSetPortPropertiesEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のポートハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr portHandleId = IntPtr.Zero;

        /// <summary>
        /// DCB型のDCB変数のゲッター、セッター
        /// </summary>
        private DCB dcb;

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
        /// DCB情報を取得する処理です
        /// </summary>
        public DCB Dcb
        {
            // Returns the stored DCB as it was last assigned; nothing here validates or adjusts
            // its contents.
            get { return dcb; }
            set { dcb = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpPortHandleId">ポートハンドル番号</param>
        /// <param name="tmpDcb">DCB情報</param>
        public PSSetPortPropertiesEventArgs(IntPtr tmpPortHandleId, DCB tmpDcb)
        {
            // The handle and the DCB value are stored exactly as passed.
            this.portHandleId = tmpPortHandleId;
            this.dcb = tmpDcb;
        }
        #endregion
    }
}
