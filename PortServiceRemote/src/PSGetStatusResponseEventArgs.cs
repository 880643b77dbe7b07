/*
 * Packs the handle for a status-response request together with a flag saying whether received data
 * should be cleared. The property note says the handle may also be a socket handle, so one type
 * serves both port and socket callers. Both values are set by the only constructor and remain
 * writable through the setters.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ステータス応答を取得する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSGetStatusResponseEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のポートハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr portHandleId = IntPtr.Zero;

        /// <summary>
        /// bool論理型の受信データの消去要求判定フラグのゲッター、セッター
        /// </summary>
        private bool dataDeleteFlg = false;

        #region プロパティ
        /// <summary>
        /// ポート指定でオープンで取得したポートハンドルを取得する処理です
        /// ソケット通信の場合はソケットハンドルとなります
        /// </summary>
        public IntPtr PortHandleId
        {
            // Callers on the socket path read their socket handle from this same property, since
            // there is no separate socket field.
            get { return portHandleId; }
            set { portHandleId = value; }
        }

        /// <summary>
        /// 受信データの消去要求判定フラグのゲッター、セッター
        /// </summary>
        public bool DataDeleteFlg
        {
            // The flag starts as false, but the constructor always overwrites it, so its value is
            // whatever the caller passed.
            get { return dataDeleteFlg; }
            set { dataDeleteFlg = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpPortHandleId">対象のポートハンドル番号</param>
        /// <param name="tmpDataDeleteFlg">受信データの消去要求判定フラグ</param>
        public PSGetStatusResponseEventArgs(IntPtr tmpPortHandleId, bool tmpDataDeleteFlg)
        {
            // Handle first, then flag: the parameter order matches the field order.
            this.portHandleId = tmpPortHandleId;
            this.dataDeleteFlg = tmpDataDeleteFlg;
        }
        #endregion
    }
}
