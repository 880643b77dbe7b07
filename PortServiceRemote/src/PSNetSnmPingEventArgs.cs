namespace PortServiceRemote
{
    using System;

    /// <summary>
    /// SNMPによるPing確認を実行する場合に必要なパラメータクラスです。
    /// </summary>
    public class PSNetSnmPingEventArgs : EventArgs
    {
        /// <summary>
        /// string文字型のIPアドレスのゲッター、セッター
        /// </summary>
        private string iPAddress = string.Empty;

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
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// ポートパラメータの初期化と、引数をプロパティへセットする処理です
        /// </summary>
        /// <param name="tmpIPAddress">SNMPで確認を行うIPアドレス</param>
        public PSNetSnmPingEventArgs(string tmpIPAddress)
        {
            // The address is stored as text without validation. An empty string is the default.
            this.iPAddress = tmpIPAddress;
        }
        #endregion
    }
}
