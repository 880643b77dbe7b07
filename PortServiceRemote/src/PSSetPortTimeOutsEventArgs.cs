/*
 * Carries an opened port's handle and five timeout values for a request that sets both read and
 * write timeouts at once, as EventArgs. Three values describe the receive side: an interval, a
 * multiplier and a constant. Two describe the send side: a multiplier and a constant. The
 * read-only and write-only timeout argument types carry subsets of these same values. All six are
 * fixed by the only constructor and stay writable through the setters.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ポートのタイムアウト値設定を行う場合に必要なパラメータクラスです。
    /// </summary>
    public class PSSetPortTimeOutsEventArgs : EventArgs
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

        /// <summary>
        /// UInt型の可変長引数のゲッター、セッター
        /// </summary>
        private uint wTotalTimeoutMultiplier = 0;

        /// <summary>
        /// UInt型の可変長引数のゲッター、セッター
        /// </summary>
        private uint wTotalTimeoutConstant = 0;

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
            // Every timeout here is a uint, so each value ranges from 0 to 4294967295 and can
            // never be negative; 0 is stored as 0.
            get { return rIntervalTimeout; }
            set { rIntervalTimeout = value; }
        }

        /// <summary>
        /// 受信データごとに付加するタイムアウト値を取得する処理です
        /// </summary>
        public uint RTotalTimeoutMultiplier
        {
            // The multiplier and the constant share a type and sit next to each other in the
            // parameter list, so swapping them at a call site still compiles; only argument order
            // tells them apart.
            get { return rTotalTimeoutMultiplier; }
            set { rTotalTimeoutMultiplier = value; }
        }

        /// <summary>
        /// 受信データ完了までのタイムアウト値を計算する基本値を取得する処理です
        /// </summary>
        public uint RTotalTimeoutConstant
        {
            // Stored exactly as passed, with no relation enforced between the constant and the
            // multiplier or interval.
            get { return rTotalTimeoutConstant; }
            set { rTotalTimeoutConstant = value; }
        }

        /// <summary>
        /// 送信データごとに付加するタイムアウト値を取得する処理です
        /// </summary>
        public uint WTotalTimeoutMultiplier
        {
            // The write multiplier mirrors the read one in type and position, so mixing up read
            // and write arguments would also compile silently.
            get { return wTotalTimeoutMultiplier; }
            set { wTotalTimeoutMultiplier = value; }
        }

        /// <summary>
        /// 送信データ完了までのタイムアウト値を計算する基本値を取得する処理です
        /// </summary>
        public uint WTotalTimeoutConstant
        {
            get { return wTotalTimeoutConstant; }
            set { wTotalTimeoutConstant = value; }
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
        /// <param name="tmpWTotalTimeoutMultiplier">送信データごとに付加するタイムアウト値</param>
        /// <param name="tmpWTotalTimeoutConstant">送信データ完了までのタイムアウト値</param>
        public PSSetPortTimeOutsEventArgs(IntPtr tmpPortHandleId, uint tmpRIntervalTimeout, uint tmpRTotalTimeoutMultiplier,
            uint tmpRTotalTimeoutConstant, uint tmpWTotalTimeoutMultiplier, uint tmpWTotalTimeoutConstant)
        {
            // The arguments are copied in parameter order: handle, then read interval, read
            // multiplier, read constant, write multiplier, write constant. There is no validation
            // at any step.
            this.portHandleId = tmpPortHandleId;
            this.rIntervalTimeout = tmpRIntervalTimeout;
            this.rTotalTimeoutMultiplier = tmpRTotalTimeoutMultiplier;
            this.rTotalTimeoutConstant = tmpRTotalTimeoutConstant;
            this.wTotalTimeoutMultiplier = tmpWTotalTimeoutMultiplier;
            this.wTotalTimeoutConstant = tmpWTotalTimeoutConstant;
        }
        #endregion
    }
}
