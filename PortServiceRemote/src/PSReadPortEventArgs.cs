/*
 * Holds a port handle and a byte count for a read from an opened port, as EventArgs. Both values
 * are set by the only constructor and can be replaced afterwards.
 */
namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// ポートから受信を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSReadPortEventArgs : EventArgs
    {
        /// <summary>
        /// IntPtr型のポートハンドル変数のゲッター、セッター
        /// </summary>
        private IntPtr portHandleId = IntPtr.Zero;

        /// <summary>
        /// uint型の可変長引数ｎのゲッター、セッター
        /// </summary>
        private uint numberOfBytesToRead = 0;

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
        /// 受信電文の長さの1バイト目を取得する処理です。
        /// </summary>
        public uint NumberOfBytesToRead
        {
            // The count is a uint, so it ranges from 0 to 4294967295 and is stored as given,
            // including 0.
            get { return numberOfBytesToRead; }
            set { numberOfBytesToRead = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpPortHandleId">受信対象のポートハンドル番号</param>
        /// <param name="tmpNumberOfBytesToRead">受信電文長（1バイト目）</param>
        public PSReadPortEventArgs(IntPtr tmpPortHandleId, uint tmpNumberOfBytesToRead)
        {
            // Handle, then count: both are copied in unchanged, with no check against zero.
            this.portHandleId = tmpPortHandleId;
            this.numberOfBytesToRead = tmpNumberOfBytesToRead;
        }
        #endregion
    }
}
