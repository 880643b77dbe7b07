/*
 * Bundles the settings for starting a status request/response thread, passed as EventArgs. They
 * are a handle (a socket handle on the socket path, per the property note), a request interval,
 * send and receive timeouts, a device ID string and a flag for clearing the send queue on a
 * connection-check error. The only constructor sets all six values, and every value stays writable
 * afterwards.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ステータス要求応答スレッド開始指示を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSStartStatusThreadEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のポートハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr portHandleId = IntPtr.Zero;

        /// <summary>
        /// int型CSH通信ステータス要求間隔のゲッター、セッター
        /// </summary>
        private int statusTimeInterval = 0;

        /// <summary>
        /// uint型の可変長引数writeTimeoutのゲッター、セッター
        /// </summary>
        private uint writeTimeout = 0;

        /// <summary>
        /// uint型の可変長引数readTimeoutのゲッター、セッター
        /// </summary>
        private uint readTimeout = 0;

        /// <summary>
        /// string文字型の装置ｉｄのゲッター、セッター
        /// </summary>
        private string physicalDeviceID = string.Empty;

        /// <summary>
        /// 接続判定エラー発生時の送信キュークリア処理実施判定フラグ
        /// </summary>
        public bool sendBufferClearAtError = false;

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

        /// <summary>
        /// ステータス要求間隔を取得する処理です
        /// </summary>
        public int StatusTimeInterval
        {
            // The interval is a signed int while both timeouts are uint, so only the interval can
            // hold a negative value; none of them is range-checked.
            get { return statusTimeInterval; }
            set { statusTimeInterval = value; }
        }

        /// <summary>
        /// ステータス要求送信処理のタイムアウト値を取得する処理です
        /// </summary>
        public uint WriteTimeout
        {
            // The write timeout is a uint, 0 to 4294967295, and is stored as given.
            get { return writeTimeout; }
            set { writeTimeout = value; }
        }

        /// <summary>
        /// ステータス応答受信処理のタイムアウト値を取得する処理です
        /// </summary>
        public uint ReadTimeout
        {
            // The read timeout is a uint like the write timeout and is likewise stored without
            // checks.
            get { return readTimeout; }
            set { readTimeout = value; }
        }

        /// <summary>
        /// 実装ＩＤを取得する処理です
        /// </summary>
        public string PhysicalDeviceID
        {
            // The empty-string initial value is always replaced by the constructor, so null is
            // possible if a caller passes it.
            get { return physicalDeviceID; }
            set { physicalDeviceID = value; }
        }

        /// <summary>
        /// 接続判定エラー発生時の送信キュークリア処理実施判定フラグを取得する処理です
        /// </summary>
        public bool SendBufferClearAtError
        {
            // This property reads and writes the public field sendBufferClearAtError, so a change
            // made through either one is seen through the other.
            get { return sendBufferClearAtError; }
            set { sendBufferClearAtError = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpPortHandleId">送信対象のポートハンドル番号</param>
        /// <param name="tmpStatusTimeInterval">CSH通信ステータス要求間隔</param>
        /// <param name="tmpWriteTimeout">ステータス要求送信処理のタイムアウト値</param>
        /// <param name="tmpReadTimeout">ステータス応答受信処理のタイムアウト値</param>
        /// <param name="tmpPhysicalDeviceID">実装ＩＤ</param>
        /// <param name="tmpSendBufferClearAtError">接続判定エラー発生時の送信キュークリア処理実施判定フラグ</param>
        public PSStartStatusThreadEventArgs(IntPtr tmpPortHandleId, int tmpStatusTimeInterval,
            uint tmpWriteTimeout, uint tmpReadTimeout, string tmpPhysicalDeviceID, bool tmpSendBufferClearAtError)
        {
            // The arguments are stored in parameter order: handle, interval, write timeout, read
            // timeout, device ID, flag. The two timeouts share a type, so swapping them still
            // compiles.
            this.portHandleId = tmpPortHandleId;
            this.statusTimeInterval = tmpStatusTimeInterval;
            this.writeTimeout = tmpWriteTimeout;
            this.readTimeout = tmpReadTimeout;
            this.physicalDeviceID = tmpPhysicalDeviceID;
            this.sendBufferClearAtError = tmpSendBufferClearAtError;
        }
        #endregion
    }
}
