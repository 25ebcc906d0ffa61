/*
 * Writes a normal entry and an error entry with detail to the log in the first argument's folder,
 * or the default, then prints PathName followed by FileName.
 */
using System;
using TRIAL.WELLATRA.ClassLibrary;

namespace Example
{
	/// <summary>
	/// LogFile の使い方の例: 引数のフォルダ(なければ現在のフォルダ)の今日のログに2件を書く
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			LogFile log = args.Length > 0 ? new LogFile(args[0]) : new LogFile();
			log.Open();
			log.PutLog(false, "Example started.");
			log.PutLog("Example error.", "inner detail");
			log.Close();
			Console.WriteLine(log.PathName + log.FileName);
		}
	}
}
