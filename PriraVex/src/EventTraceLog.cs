/*
 * A file-based trace logger. Init stores the path, threshold level and byte limit, creates the log
 * file as UTF-16 if it is missing, and trims it if it is already over the limit. Logput filters
 * each call by level, builds a fixed-width line, and either appends it or passes it to FileRenew,
 * which drops the oldest lines so the file fits the limit. A named mutex derived from the path
 * serializes file access across processes, and Init must run before Logput so that mutex exists.
 * Neither Init nor Logput lets an exception reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;


namespace PriraVex
{
    #region Logレベル

    /// <summary>
    /// イベントログレベル
    /// </summary>
    public enum TraceLogLevel
    {
        /// <summary>
        /// 取らない
        /// </summary>
        TraceLevelDefault = 0,

        #region 共通メッセージ
        //*****************************
        // 共通で使用できるもの
        //*****************************

        /// <summary>
        /// デバッグ記録
        /// </summary>
        TraceLevelDebug = 7,

        /// <summary>
        /// 詳細情報
        /// </summary>
        TraceLevelDetail = 9,

        /// <summary>
        /// 関数開始
        /// </summary>
        TraceLevelFunctionIN = 11,

        /// <summary>
        /// 関数終了
        /// </summary>
        TraceLevelFunctionExit = 12,

        /// <summary>
        /// ログオン/ログオフ記録
        /// </summary>
        TraceLevelMessage = 20,

        /// <summary>
        /// メソッド入力記録
        /// </summary>
        TraceLevelIN = 40,

        /// <summary>
        /// メソッド出力記録
        /// </summary>
        TraceLevelExit = 41,
        #endregion

        #region ステータスログ等
        //*****************************
        //ステータスログ等に使用
        //*****************************
        /// <summary>
        /// 参考情報
        /// </summary>
        TraceLevelInformation = 60,

        /// <summary>
        /// XML記録(Invoice)
        /// </summary>
        TraceLevelXMLError = 70,

        /// <summary>
        /// 戻り値エラー記録
        /// </summary>
        TraceLevelAplError = 93,

        #endregion

        #region 各部で使用する別名
        //*****************************
        // 各部で使用する別名(値は同じ意味のレベル)
        //*****************************
        OFF = TraceLevelDefault, Off = TraceLevelDefault, Disable = TraceLevelDefault,
        /// <summary>
        /// Aliases share the numeric value of their base level, so Logput treats an alias exactly
        /// like it; for example Error, WARNING and LogLevel3 all equal 93 and are written with the
        /// "AplEr" label. A lower number is more verbose, because Logput writes only levels at or
        /// above the threshold.
        /// </summary>
        Debug = TraceLevelDebug, DEBUG = TraceLevelDebug, DBG = TraceLevelDebug, DEBG = TraceLevelDebug, Dbg = TraceLevelDebug,
        All = TraceLevelDebug, TraceLevel2 = TraceLevelDebug,
        Detail = TraceLevelDetail, DETAIL = TraceLevelDetail, LOG_DETAIL = TraceLevelDetail, TRACE_PARAMETER = TraceLevelDetail,
        Stacktrace = TraceLevelDetail, Stack = TraceLevelDetail, ERST = TraceLevelDetail, ControlCommand = TraceLevelDetail,
        TRACE_MAIN = TraceLevelFunctionIN, TRACE_MODULE = TraceLevelFunctionIN, TRACE = TraceLevelFunctionIN, Trace = TraceLevelFunctionIN,
        Trc = TraceLevelFunctionIN, LOG_TRACE = TraceLevelFunctionIN, Calling = TraceLevelFunctionIN, DeviceCalled = TraceLevelFunctionIN,
        Api = TraceLevelFunctionIN, API = TraceLevelFunctionIN,
        EXIT = TraceLevelFunctionExit, RETV = TraceLevelFunctionExit, RES = TraceLevelFunctionExit, ClassOut = TraceLevelFunctionExit,
        OUTPUT = TraceLevelFunctionExit, OUTDESC = TraceLevelFunctionExit,
        USER = TraceLevelMessage, Log = TraceLevelMessage, LOG_INTERNAL = TraceLevelMessage,
        Information = TraceLevelInformation, INFO = TraceLevelInformation, INF = TraceLevelInformation, GENERAL = TraceLevelInformation,
        Eve = TraceLevelInformation,
        FATAL = TraceLevelAplError, Fatal = TraceLevelAplError, ERROR = TraceLevelAplError, Error = TraceLevelAplError, Err = TraceLevelAplError,
        ERR = TraceLevelAplError, ERRR = TraceLevelAplError, SUBERROR = TraceLevelAplError, TRACE_ERROR = TraceLevelAplError,
        div_Error = TraceLevelAplError, WARNING = TraceLevelAplError, Warning = TraceLevelAplError,
        LogLevel1 = TraceLevelAplError, LogLevel2 = TraceLevelAplError, LogLevel3 = TraceLevelAplError,
        LogLevel4 = TraceLevelAplError, LogLevel5 = TraceLevelAplError, LogLevel6 = TraceLevelAplError

        #endregion
    }

    #endregion

    /// <summary>
    /// イベントログ取得
    /// </summary>
    public class EventTraceLog
    {
        #region privateメンバ変数

        /// <summary>
        /// Set by Init; an empty path makes Logput return without writing.
        /// </summary>
        private string LogFilePath;         //ログファイルパス
        private TraceLogLevel PutLogLevel;  //ログ出力レベル
        /// <summary>
        /// A value of 0 disables the size limit in both Init and Logput.
        /// </summary>
        private int DeleteLogSize;          //ログ削除サイズ(単位バイト)

        /// <summary>
        /// Named mutex shared by every process logging to the same path; it stays null until Init
        /// gets past its early return.
        /// </summary>
        private System.Threading.Mutex FileLock; //ファイルアクセス排他用

        #endregion

        #region コンストラクタ

        /// <summary>
        /// イベントログ取得
        /// </summary>
        public EventTraceLog()
        {
            // With the level at TraceLevelDefault, Logput returns at once, so an instance does not
            // log until Init succeeds.
            LogFilePath = string.Empty;
            PutLogLevel = TraceLogLevel.TraceLevelDefault;
            DeleteLogSize = 0;

            FileLock = null;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~EventTraceLog()
        {

        }

        #endregion

        #region Method: Init

        /// <summary>
        /// トレースログの保存先、ログ出力レベル、ログ最大サイズ
        /// </summary>
        /// <param name="logFilePath">ログファイルパス</param>
        /// <param name="putLogLevel">ログ出力レベル</param>
        /// <param name="deleteLogSize">ログ削除サイズ(単位バイト)</param>
        public void Init(string logFilePath, TraceLogLevel putLogLevel, int deleteLogSize)
        {
            // Fields are stored before the checks below, so the TraceLogLevel property reports the
            // level even when Init returns early.
            LogFilePath     = logFilePath;
            PutLogLevel     = putLogLevel;
            DeleteLogSize   = deleteLogSize;

            try
            {
                // Logging is off, the path is empty, or the directory is missing; no mutex is
                // created. An exception thrown by these checks is swallowed, and Init then
                // continues to the mutex code below.
                if ( (PutLogLevel == TraceLogLevel.TraceLevelDefault) || 
                     (string.IsNullOrEmpty(logFilePath)) ||
                     (Directory.Exists( Path.GetDirectoryName(logFilePath) ) == false) )
                {
                    return;
                }
            }
            catch
            { }


            try
            {
                //排他用ミューテックス取得
                FileLock = new Mutex(false, LogFilePath.Replace("\\", "_"));
                // The mutex name is the path with backslashes replaced by underscores, because a
                // backslash in a mutex name is reserved for a Global\ or Local\ prefix.
                FileLock.WaitOne();

                //ログファイル
                if(File.Exists(logFilePath) == false)
                {
                    // Creates an empty file so that FileInfo.Length below can be read.
                    StreamWriter sw = new StreamWriter(logFilePath, false, Encoding.Unicode);
                    sw.Close();
                }

                FileInfo filInfo = new FileInfo(logFilePath);
                // The size is cast to int to compare with the int byte limit.
                int logSize = (int)filInfo.Length;

                //最大サイズを超えていたらログを削除する。
                if( (logSize > deleteLogSize) && 
                    (deleteLogSize != 0) )
                {
                    // An empty newWords makes FileRenew rewrite only the lines it keeps.
                    FileRenew(logSize, "");
                }
            }
            catch
            { }
            finally
            {
                try
                {
                    // FileLock is null if the Mutex constructor threw.
                    if (FileLock != null)
                    {
                        FileLock.ReleaseMutex();
                    }
                }
                catch { }
            }
        }

        #endregion

        #region logput

        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="traceLogLevel">ログレベル</param>
        /// <param name="dllName">dll名</param>
        /// <param name="className">クラス名</param>
        /// <param name="methodName">メソッド名</param>
        /// <param name="msg">メッセージ</param>
        public void Logput(TraceLogLevel traceLogLevel, string dllName, string className, string methodName, string msg)
        {
            string  RogLevelWrite = "";     //レベル文字列

            string logMsg = "";             //出力メッセージ

            int logSize = 0;                //ログファイルサイズ
            int addSize = 0;                //追記サイズ
            int totalSize = 0;              //ログファイル追記後のサイズ

            try
            {
                // Calls below the threshold are skipped; with the threshold at Information (60), a
                // Debug (7) call is dropped and an AplError (93) call is written.
                if ( (traceLogLevel == TraceLogLevel.TraceLevelDefault) ||
                     (PutLogLevel == TraceLogLevel.TraceLevelDefault) ||
                     (traceLogLevel < PutLogLevel) ||
                     (string.IsNullOrEmpty(LogFilePath)) ||
                     (Directory.Exists( Path.GetDirectoryName(LogFilePath) ) == false) )
                {
                    return;
                }
            }
            catch
            { }


            try
            {
                //排他制御
                //※別アプリケーションからログを出力する可能性を考慮しています。
                FileLock.WaitOne();

                // Only base values match a case; an undefined value such as a cast int gets five
                // blanks. Every label is five characters, which keeps the columns aligned.
                switch (traceLogLevel)
                {
                    case TraceLogLevel.TraceLevelDebug:
                        RogLevelWrite = "Dbg  ";
                        break;
                    case TraceLogLevel.TraceLevelDetail:
                        RogLevelWrite = "Dtl  ";
                        break;
                    case TraceLogLevel.TraceLevelFunctionIN:
                        RogLevelWrite = "FcIn ";
                        break;
                    case TraceLogLevel.TraceLevelFunctionExit:
                        RogLevelWrite = "FcEx ";
                        break;
                    case TraceLogLevel.TraceLevelMessage:
                        RogLevelWrite = "Msg  ";
                        break;
                    case TraceLogLevel.TraceLevelIN:
                        RogLevelWrite = "In   ";
                        break;
                    case TraceLogLevel.TraceLevelExit:
                        RogLevelWrite = "Exit ";
                        break;
                    case TraceLogLevel.TraceLevelInformation:
                        RogLevelWrite = "Info ";
                        break;
                    case TraceLogLevel.TraceLevelXMLError:
                        RogLevelWrite = "XmlEr";
                        break;
                    case TraceLogLevel.TraceLevelAplError:
                        RogLevelWrite = "AplEr";
                        break;
                    default:
                        RogLevelWrite = "     ";
                        break;
                }

                DateTime date = DateTime .Now;
                // The timestamp is 22 characters including the trailing space.
                string dateStr = date.ToString("yyyyMMdd HH:mm:ss.fff ");

                //DLL名の文字数
                if (Encoding.Unicode.GetByteCount(dllName) / 2 > 11)
                {
                    // The UTF-16 byte count divided by 2 is the UTF-16 character count. Names
                    // longer than 11 are cut to 11 and shorter ones are padded, so "Core" becomes
                    // "Core" followed by 7 spaces.
                    dllName = dllName.Remove(11);
                }
                else
                {
                    dllName = dllName.PadRight(11);
                }

                //詳細記録時のみ表示
                if (PutLogLevel != TraceLogLevel.TraceLevelDebug)
                {
                    // The dll and class columns appear only when the threshold is Debug; at any
                    // other threshold they are dropped entirely.
                    dllName = "";
                }
                else
                {
                    dllName = dllName + " ";
                }


                //クラス名の文字数
                if (Encoding.Unicode.GetByteCount(className) / 2 > 16)
                {
                    // Class names are fixed at 16 characters, the same way as the dll name.
                    className = className.Remove(16);
                }
                else
                {
                    className = className.PadRight(16);
                }

                //詳細記録時のみ表示
                if (PutLogLevel != TraceLogLevel.TraceLevelDebug)
                {
                    className = "";
                }
                else
                {
                    className = className + " ";
                }


                //メソッド名の文字数
                if (Encoding.Unicode.GetByteCount(methodName) / 2 > 26)
                {
                    // Method names are fixed at 26 characters and are shown at every threshold.
                    methodName = methodName.Remove(26);
                }
                else
                {
                    methodName = methodName.PadRight(26);
                };

                // Layout: timestamp, label, space, at Debug the dll (12) and class (17) columns,
                // the method (26), a space, the message and CRLF.
                logMsg = dateStr + RogLevelWrite + " " + dllName + className + methodName + " " + msg + "\r\n";

                FileInfo filInfo = new FileInfo(LogFilePath);
                logSize = (int)filInfo.Length;
                // Counts UTF-16 bytes, two per character, to match the encoding the file is
                // written in.
                addSize = Encoding.Unicode.GetByteCount(logMsg);
                totalSize = logSize + addSize;

                //最大サイズを超えていたらログを削除する。
                if( (DeleteLogSize != 0) &&
                    (totalSize > DeleteLogSize) )
                {
                    // For example, with a limit of 1000, a 980-byte file and a 60-byte line, the
                    // total of 1040 is over the limit. FileRenew then drops at least 40 bytes of
                    // the oldest lines and writes the new line.
                    FileRenew(totalSize, logMsg);
                }
                else
                {
                    // Within the limit, or with the limit disabled, the line is simply appended.
                    File.AppendAllText(LogFilePath, logMsg, Encoding.Unicode);
                }
            }
            catch
            { }
            finally
            {
                try
                {
                    if (FileLock != null)
                    {
                        // Releases the mutex taken above so other processes can write; this runs
                        // even after a swallowed error.
                        FileLock.ReleaseMutex();
                    }
                }
                catch { }
            }
        }

        #endregion        

        #region ログファイル更新

        //logSize      ログファイルのサイズ
        //newWords     追記メッセージ
        private bool FileRenew(int logSize, string newWords)
        {
            // Lines are read without their terminators, so each size below adds CRLF back.
            string[] logBuff;

            int totalSize = 0;
            int indexReverseInit = 0;
            string fileMsg;     //削除後・削除不要の場合のログファイル内容



            // ログファイル読込。
            logBuff = System.IO.File.ReadAllLines(LogFilePath);


            // 上限超過分を削除する先頭からの行数を求める。
            for (indexReverseInit = 0; totalSize < logSize - DeleteLogSize; indexReverseInit++)
            {
                totalSize = totalSize + Encoding.Unicode.GetByteCount(logBuff[indexReverseInit] + "\r\n");
            }

            // Rejoins the kept lines with CRLF; the last kept line gets no terminator from Join.
            fileMsg = string.Join("\r\n",
                 logBuff, indexReverseInit, logBuff.Length - indexReverseInit);

            // Restores the last kept line's CRLF, then appends the new line, which already ends in
            // CRLF.
            fileMsg = fileMsg + "\r\n" + newWords;

            //ログファイル出力
            System.IO.File.WriteAllText(LogFilePath, fileMsg, Encoding.Unicode);

            // Callers ignore this result.
            return true;
        }

        #endregion


        #region プロパティ

        /// <summary>
        /// Read-only view of the threshold set by Init.
        /// </summary>
        public TraceLogLevel TraceLogLevel
        {
            get { return this.PutLogLevel; }
        }

        #endregion
    }
}
