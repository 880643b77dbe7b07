namespace PortServiceRemote
{
    using PriraVex;
    using System;

    /// <summary>
    /// ソケットのオープン処理を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSNetOpenSocketEventArgs : EventArgs
    {
        /// <summary>
        /// string文字型のIPアドレスのゲッター、セッター
        /// </summary>
        private string iPAddress = string.Empty;

        /// <summary>
        /// ushortの符号なし整数型のポート番号のゲッター、セッター
        /// </summary>
        private ushort portNo = 0;

        /// <summary>
        /// bool論理型の可変長引数のゲッター、セッター
        /// </summary>
        private bool reOpenFlg = false;

        /// <summary>
        /// TraceLogLevel定数型の可変長引数のゲッター、セッター
        /// </summary>
        private TraceLogLevel loglevel = TraceLogLevel.Disable;

        /// <summary>
        /// プロセスIDのゲッター、セッター
        /// </summary>
        private int processId = 0;

        #region プロパティ
        /// <summary>
        /// socket() 関数に与える
        /// IP アドレスを取得する処理です
        /// </summary>
        /// <remarks>
        /// 引数に直接指定する以外に，コンフィグファイルから取得した値を代入することもできます。
        /// なお入出力引数の場合，処理完了後の取得結果が返却されます。
        /// </remarks>
        public string IPAddress
        {
            get { return iPAddress; }
            set { iPAddress = value; }
        }

        /// <summary>
        /// socket() 関数に与えるポート番号を取得する処理です
        /// </summary>
        /// <remarks>
        /// 引数に直接指定する以外に，コンフィグファイルから取得した値を代入することもできます。
        /// なお入出力引数の場合，処理完了後の取得結果が返却されます。
        /// </remarks>
        public ushort PortNo
        {
            get { return portNo; }
            set { portNo = value; }
        }

        /// <summary>
        /// ポート変更を行うか取得する処理です
        /// </summary>
        public bool ReOpenFlg
        {
            get { return reOpenFlg; }
            set { reOpenFlg = value; }
        }

        /// <summary>
        /// ログレベルを取得する処理です
        /// </summary>
        public TraceLogLevel Loglevel
        {
            get { return loglevel; }
            set { loglevel = value; }
        }

        /// <summary>
        /// プロセスIDを取得する処理です
        /// </summary>
        public int ProcessId
        {
            get { return processId; }
            set { processId = value; }
        }
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpiPAddress">ソケットのIPアドレス</param>
        /// <param name="tmpPortNo">ポート番号</param>
        /// <param name="tmpReOpenFlg">ポートを再オープン判定フラグ</param>
        /// <param name="tmpLoglevel">ログレベル</param>
        /// <param name="tmpProcessId">プロセスID</param>
        public PSNetOpenSocketEventArgs(string tmpiPAddress, ushort tmpPortNo, bool tmpReOpenFlg, TraceLogLevel tmpLoglevel, int tmpProcessId)
        {
            // The address string is stored without parsing. Malformed or empty text is only
            // discovered where it is used.
            this.iPAddress = tmpiPAddress;
            // The port number is a ushort, so its range is limited to 0 through 65535. Zero is the
            // field default and is accepted.
            this.portNo = tmpPortNo;
            // The re-open flag and process ID follow the same pattern as PSOpenPortEventArgs.
            this.reOpenFlg = tmpReOpenFlg;
            // The log level replaces the TraceLogLevel.Disable default.
            this.loglevel = tmpLoglevel;
            // The process ID is stored unchanged.
            this.processId = tmpProcessId;
        }
        #endregion
    }
}
