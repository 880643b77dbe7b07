/*
 * Collects the settings for opening a port: a port name string, a reopen flag, a TraceLogLevel
 * from PriraVex and a process ID, passed as EventArgs. The only constructor requires all four, so
 * every instance starts fully populated. The setters let the values be changed before a handler
 * acts on them.
 */
namespace PortServiceRemote
{
    using PriraVex;
    using System;

    /// <summary>
    /// ポートのオープン処理を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSOpenPortEventArgs : EventArgs
    {
        /// <summary>
        /// string文字型の可変長引数のゲッター、セッター
        /// </summary>
        private string portName = string.Empty;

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
        /// ポート番号を取得する処理です
        /// </summary>
        public string PortName
        {
            // PortName holds text, and null or empty strings are stored unchanged with no format
            // check.
            get { return portName; }
            set { portName = value; }
        }

        /// <summary>
        /// ポート変更を行うか取得する処理です
        /// </summary>
        public bool ReOpenFlg
        {
            // The flag has no default effect of its own: it starts as false, but the constructor
            // always replaces it with the caller's value.
            get { return reOpenFlg; }
            set { reOpenFlg = value; }
        }

        /// <summary>
        /// ログレベルを取得する処理です
        /// </summary>
        public TraceLogLevel Loglevel
        {
            // Loglevel starts as TraceLogLevel.Disable only until the constructor runs, which
            // always replaces it with the value passed in.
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
        /// <param name="tmpPortName">ポート番号</param>
        /// <param name="tmpReOpenFlg">ポートを再オープン判定フラグ</param>
        /// <param name="tmpLoglevel">ログレベル</param>
        /// <param name="tmpProcessId">プロセスID</param>
        public PSOpenPortEventArgs(string tmpPortName, bool tmpReOpenFlg, TraceLogLevel tmpLoglevel, int tmpProcessId)
        {
            // Parameters arrive in the order name, reopen flag, log level, process ID and are
            // stored without validation.
            this.portName = tmpPortName;
            this.reOpenFlg = tmpReOpenFlg;
            this.loglevel = tmpLoglevel;
            this.processId = tmpProcessId;
        }
        #endregion
    }
}
