/*
 * Carries an opened port's handle and the three receive-side timeout values for a request that
 * sets only read timeouts, as EventArgs. These are the read half of the values in
 * PSSetPortTimeOutsEventArgs, under the same names and types. All four values are set by the only
 * constructor and can be replaced through the setters.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ポートのタイムアウト値設定を行う場合に必要なパラメータクラスです。
    /// </summary>
    public class PSSetReadPortTimeOutsEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のポートハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr portHandleId = IntPtr.Zero;

        /// <summary>
        /// UInt型の可変長引数のゲッター、セッター
        /// </summary>
        private uint rIntervalTimeout = 0;

        /// <summary>
        /// UInt型の可変長引数のゲッター、セッター
        /// </summary>
        private uint rTotalTimeoutMultiplier = 0;

        /// <summary>
        /// UInt型の可変長引数のゲッター、セッター
        /// </summary>
        private uint rTotalTimeoutConstant = 0;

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
        /// 受信データ間の最大タイムアウト間隔を取得する処理です
        /// </summary>
        public uint RIntervalTimeout
        {
            // A uint value from 0 to 4294967295, so negatives cannot be expressed; 0 is stored
            // unchanged.
            get { return rIntervalTimeout; }
            set { rIntervalTimeout = value; }
        }

        /// <summary>
        /// 受信データごとに付加するタイムアウト値を取得する処理です
        /// </summary>
        public uint RTotalTimeoutMultiplier
        {
            // The multiplier and the constant are both uint and adjacent in the constructor, so
            // swapped arguments compile without error; keep the order interval, multiplier,
            // constant.
            get { return rTotalTimeoutMultiplier; }
            set { rTotalTimeoutMultiplier = value; }
        }

        /// <summary>
        /// 受信データ完了までのタイムアウト値を計算する基本値を取得する処理です
        /// </summary>
        public uint RTotalTimeoutConstant
        {
            get { return rTotalTimeoutConstant; }
            set { rTotalTimeoutConstant = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpPortHandleId">ポートハンドル番号</param>
        /// <param name="tmpRIntervalTimeout">受信データ間の最大タイムアウト間隔</param>
        /// <param name="tmpRTotalTimeoutMultiplier">受信データごとに付加するタイムアウト値</param>
        /// <param name="tmpRTotalTimeoutConstant">受信データ完了までのタイムアウト値</param>
        public PSSetReadPortTimeOutsEventArgs(IntPtr tmpPortHandleId, uint tmpRIntervalTimeout, uint tmpRTotalTimeoutMultiplier,
            uint tmpRTotalTimeoutConstant)
        {
            // All arguments are stored as given, in the order handle, interval, multiplier,
            // constant, with no range checks.
            this.portHandleId = tmpPortHandleId;
            this.rIntervalTimeout = tmpRIntervalTimeout;
            this.rTotalTimeoutMultiplier = tmpRTotalTimeoutMultiplier;
            this.rTotalTimeoutConstant = tmpRTotalTimeoutConstant;
        }
        #endregion
    }
}
