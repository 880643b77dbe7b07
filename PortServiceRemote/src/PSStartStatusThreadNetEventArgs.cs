/*
 * Holds the settings for starting the status thread on a socket connection, passed as EventArgs: a
 * socket handle, a request interval, an IP address string and a flag saying whether to check the
 * device by ping. All four are set by the only constructor and can be replaced through the
 * setters.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ステータス要求応答スレッド開始指示を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSStartStatusThreadNetEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のソケットハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr socketHandleId = IntPtr.Zero;

        /// <summary>
        /// int型CSH通信ステータス要求間隔のゲッター、セッター
        /// </summary>
        private int statusTimeInterval = 0;

        /// <summary>
        /// string文字型のIPアドレスのゲッター、セッター
        /// </summary>
        private string ipAddr = string.Empty;

        /// <summary>
        /// bool論理型の可変長引数のゲッター、セッター
        /// </summary>
        private bool pingCheck = false;

        #region プロパティ
        /// <summary>
        /// ソケットハンドルを取得する処理です
        /// </summary>
        public IntPtr SocketHandleId
        {
            get { return socketHandleId; }
            set { socketHandleId = value; }
        }

        /// <summary>
        /// ステータス要求間隔を取得する処理です
        /// </summary>
        public int StatusTimeInterval
        {
            // A signed int, so zero and negative intervals are representable and stored unchanged.
            get { return statusTimeInterval; }
            set { statusTimeInterval = value; }
        }

        /// <summary>
        /// IPアドレスを取得する処理です
        /// </summary>
        public string IPAddr
        {
            // The IP address is plain text with no parsing or format check; null and empty strings
            // are accepted.
            get { return ipAddr; }
            set { ipAddr = value; }
        }

        /// <summary>
        /// 装置とのPing確認を行うか取得する処理です
        /// </summary>
        public bool PingCheck
        {
            // The ping flag starts as false, but the constructor always overwrites it with the
            // caller's value.
            get { return pingCheck; }
            set { pingCheck = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ソケットパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpSocketHandleId">送信対象のソケットハンドル番号</param>
        /// <param name="tmpStatusTimeInterval">CSH通信ステータス要求間隔</param>
        /// <param name="tmpIPAddr">IPアドレス</param>
        /// <param name="tmpPingCheck">Ping確認を行うフラグ</param>
        public PSStartStatusThreadNetEventArgs(IntPtr tmpSocketHandleId, int tmpStatusTimeInterval,
            string  tmpIPAddr, bool tmpPingCheck)
        {
            // Parameters are copied in the order handle, interval, address, flag, with no
            // validation.
            this.socketHandleId = tmpSocketHandleId;
            this.statusTimeInterval = tmpStatusTimeInterval;
            this.ipAddr = tmpIPAddr;
            this.pingCheck = tmpPingCheck;
        }
        #endregion
    }
}
