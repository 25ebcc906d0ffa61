using System;
using System.IO;

namespace TRIAL.WELLATRA.ClassLibrary
{
	/// <summary>
	/// テキストファイル入出力処理
	/// </summary>
	public class LogFile
	{
		#region フィールド
		private string strPathName;					// パス名を持つフィールド
		private string strFileName;					// ファイル名を持つフィールド
		private bool   isOpened;					// ファイルが開かれているかどうか？
		private StreamWriter fileWriter;			// テキストファイル 
		private FileInfo logFileInfo;				// ログファイルの情報 
		#endregion フィールド

		#region プロパティ
		/// <summary>
		/// ファイルパス(パス名)
		/// </summary>
		public string PathName
		{
			get{ return strPathName; }
			set
			{
				if(isOpened)
					throw new System.IO.IOException("ファイルは既に開かれています。");
				// A trailing backslash is always ensured so that the path and file name can be
				// joined by plain concatenation.
				if(value.EndsWith("\\"))
					strPathName  = value;
				else
					strPathName  = value + @"\";
			}
		}

		/// <summary>
		/// ファイル名
		/// </summary>
		public string FileName
		{
			get{ return strFileName; }
			set
			{
				if(isOpened)
					throw new System.IO.IOException("ファイルは既に開かれています。");
				//ファイル名に使われない場合の素性を確認する
				if(value.IndexOfAny(new char[]{'\\','/',':','*','?','"','<','>','|'}) >= 0) 
					throw new System.IO.IOException("ファイル名には次の文字は使えません:\n \\ / : * ? \" < > |");
				strFileName = value;
			}
		}

		/// <summary>
		/// ファイルの状態
		/// </summary>
		public bool IsOpened
		{
			get{ return isOpened; }
		}
		#endregion プロパティ

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ(フィールド初期化のみ)
		/// </summary>
		public LogFile():this(Directory.GetCurrentDirectory())
		{
		}

		/// <summary>
		/// コンストラクタ(フィールド初期化のみ)
		/// </summary>
		/// <param name="filePath">パス名</param>
		public LogFile(string filePath):this(filePath, DateTime.Today.ToString("yyyyMMdd") + ".txt")
		{
		}

		/// <summary>
		/// コンストラクタ(フィールド初期化)
		/// </summary>
		/// <param name="filePath">パス名</param>
		/// <param name="fileName">ファイル名</param>
		public LogFile(string filePath, string fileName)
		{
			// The cutoff is compared to each file name as a plain string; only files named by date
			// ("yyyyMMdd.txt") that sort at or before the one from one month ago are deleted.
			string exp_date = DateTime.Today.AddMonths(-1).ToString("yyyyMMdd") + ".txt";

			/* フィールドの初期化 */
			PathName = filePath;
			// Both setters run before isOpened is ever true, so their "already open" checks cannot
			// fire here.
			FileName = fileName;

		
			try
			{
				// パスがなかったら作る
				DirectoryInfo logDir = new DirectoryInfo(strPathName);
				if(!logDir.Exists)
					logDir.Create();

				//ファイル一覧の取得
				FileInfo[] files = logDir.GetFiles();
				
				// Runs on every construction, so creating a LogFile also prunes the folder.
				for(int i=0; i< files.Length; i++)
				{
					//1ヶ月前のファイルは削除
					if(exp_date.CompareTo(files[i].Name) >= 0 && DateTime.TryParseExact(files[i].Name, "yyyyMMdd'.txt'", null, System.Globalization.DateTimeStyles.None, out DateTime _))
						File.Delete(strPathName + files[i].Name);
				}
				
				/* ファイルの確認・作成 */
				string path = strPathName + strFileName;
				logFileInfo = new FileInfo(path);
				if(!logFileInfo.Exists)						// ファイルが存在してなかったら新規にファイルを作る
				{
					// The writer is closed at once; only the empty file is needed, and Open
					// reopens it for append.
					fileWriter = logFileInfo.CreateText();
					fileWriter.Close();
				}

				//ファイルを開かない場合、ファイルの状態を
				isOpened   = false;			// ファイルが開かれていない
			}
			catch(Exception e)
			{
				// Any failure in folder creation, pruning or file creation is wrapped in this one
				// exception, keeping the cause as the inner exception.
				throw new Exception("ログファイルの初期化は失敗しました。", e);
			}
		}
		#endregion コンストラクタ

		#region メソッド

		/// <summary>
		/// ファイルの記入を可能にするメソッド
		/// </summary>
		/// <returns>動作が成功できる場合はTrueを返す。失敗の場合はFalseを返す。</returns>
		public bool Open()
		{
			try
			{
				// Opening twice closes the earlier writer before the file is opened again.
				Close();
				logFileInfo = new FileInfo(strPathName + strFileName);
				fileWriter = logFileInfo.AppendText();
				isOpened   = true;
			}
			catch(Exception e)
			{
				//ファイルは開けない、または既に開けた場合は、ファイルが開けられなかったことを確認する
				isOpened   = false;
				throw e;
			}

			return isOpened;
		}
		
		/// <summary>
		/// ファイルクローズ
		/// </summary>
		public void Close()
		{
			//ファイルが開けられた場合のみ、ファイルを閉じる
			if(isOpened)
			{
				// Close does nothing when not open, so calling it twice is harmless.
				fileWriter.Flush();
				fileWriter.Close();
				isOpened = false;
			}
		}

		/// <summary>
		/// 1件のログデータを出力する
		/// </summary>
		/// <param name="isErrorLog">エラーログか</param>
		/// <param name="logMessage">ログ</param>
		public void PutLog(bool isErrorLog, string logMessage)
		{
			if(!isOpened)
				throw new System.IO.IOException("ファイルはまだ開かれません。");
			try
			{
				string writeData;
				if(isErrorLog)
					writeData = string.Format("*\t{0}\t{1}", DateTime.Now.ToString(), logMessage);
				else
					writeData = string.Format(" \t{0}\t{1}", DateTime.Now.ToString(), logMessage);

				fileWriter.WriteLine(writeData);
				// Flushing after each line puts the entry on disk even if Close is never called.
				fileWriter.Flush();
			}
			catch(Exception e)
			{
				throw e;
			}

		}
		
		/// <summary>
		/// 第一引数のメッセージと検索キー、第二引数のメッセージとエラーコードを、エラー・ログに出力する
		/// </summary>
		/// <param name="errMessage">内部エラーメッセージ</param>
		/// <param name="innerErrMessage">ODBC/内部エラーコードなどその他のブリック</param>
		public void PutLog(string errMessage, string innerErrMessage)
		{
			try
			{
				// The two messages share one entry, separated by a tab.
				this.PutLog(true, errMessage + "\t" + innerErrMessage);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion メソッド
	}
}
