/*
 * Carries an opened port's handle and the two send-side timeout values for a request that sets
 * only write timeouts, as EventArgs. It is the write half of PSSetPortTimeOutsEventArgs, with
 * identical names and types. The only constructor sets all three values, and the setters allow
 * later changes.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ポートのタイムアウト値設定を行う場合に必要なパラメータクラスです。
    /// </summary>
    public class PSSetWritePortTimeOutsEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のポートハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr portHandleId = IntPtr.Zero;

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
        /// 送信データごとに付加するタイムアウト値を取得する処理です
        /// </summary>
        public uint WTotalTimeoutMultiplier
        {
            // A uint from 0 to 4294967295; negative values cannot be expressed, and 0 is kept as
            // 0.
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
        /// <param name="tmpWTotalTimeoutMultiplier">送信データごとに付加するタイムアウト値</param>
        /// <param name="tmpWTotalTimeoutConstant">送信データ完了までのタイムアウト値</param>
        public PSSetWritePortTimeOutsEventArgs(IntPtr tmpPortHandleId,
            uint tmpWTotalTimeoutMultiplier, uint tmpWTotalTimeoutConstant)
        {
            // The multiplier comes before the constant; since both are uint, a swapped call still
            // compiles, so the argument order is the only guard.
            this.portHandleId = tmpPortHandleId;
            this.wTotalTimeoutMultiplier = tmpWTotalTimeoutMultiplier;
            this.wTotalTimeoutConstant = tmpWTotalTimeoutConstant;
        }
        #endregion
    }
}
