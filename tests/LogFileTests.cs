/*
 * Tests LogFile in a fresh folder under the temp path, deleted afterwards. Construction makes an
 * empty log named for today and removes an old dated file. Entries are written between Open and
 * Close, and names set while closed apply at Open.
 */
using System;
using System.IO;
using Xunit;

namespace TRIAL.WELLATRA.ClassLibrary.Tests
{
	/// <summary>
	/// LogFile のテスト(各テストは一時フォルダの下の新しいフォルダで動く)
	/// </summary>
	public class LogFileTests : IDisposable
	{
		private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		/// <summary>
		/// The default log name the constructor creates: the date as yyyyMMdd followed by .txt.
		/// </summary>
		private readonly string today = DateTime.Today.ToString("yyyyMMdd") + ".txt";

		public void Dispose()
		{
			if(Directory.Exists(folder))
				Directory.Delete(folder, true);
		}

		[Fact]
		public void CreateMakesFolderAndEmptyFile()
		{
			new LogFile(folder);
			// The constructor alone leaves the file empty, so nothing is written before Open.
			Assert.Equal("", File.ReadAllText(Path.Combine(folder, today)));
			new LogFile(folder, "app.log");
			Assert.True(File.Exists(Path.Combine(folder, "app.log")));
		}

		[Fact]
		public void CreatePrunesNamesAtOrBeforeOneMonthAgo()
		{
			// A ten-day-old name must survive while 20000101.txt is removed; the two names that
			// are not dates must stay.
			string recent = DateTime.Today.AddDays(-10).ToString("yyyyMMdd") + ".txt";
			Directory.CreateDirectory(folder);
			foreach(string name in new string[]{"20000101.txt", recent, "zzz.txt", "2020-report.xlsx"})
				File.WriteAllText(Path.Combine(folder, name), "");
			new LogFile(folder);
			Assert.False(File.Exists(Path.Combine(folder, "20000101.txt")));
			foreach(string name in new string[]{recent, "zzz.txt", "2020-report.xlsx", today})
				Assert.True(File.Exists(Path.Combine(folder, name)));
		}

		[Fact]
		public void PutLogWritesOneEntryEach()
		{
			LogFile log = new LogFile(folder);
			Assert.True(log.Open());
			Assert.True(log.IsOpened);
			log.PutLog(false, "a");
			log.PutLog(true, "b");
			log.PutLog("c", "d");
			log.Close();
			Assert.False(log.IsOpened);
			string[] lines = File.ReadAllLines(Path.Combine(folder, today));
			Assert.Equal(3, lines.Length);
			// First column: a space for false, an asterisk for true and for the two-string form,
			// whose detail follows the message.
			Assert.True(lines[0].StartsWith(" \t") && lines[0].EndsWith("\ta"));
			Assert.True(lines[1].StartsWith("*\t") && lines[1].EndsWith("\tb"));
			Assert.True(lines[2].StartsWith("*\t") && lines[2].EndsWith("\tc\td"));
		}

		[Fact]
		public void OpenUsesNameSetWhileClosed()
		{
			LogFile log = new LogFile(folder);
			log.FileName = "renamed.txt";
			log.Open();
			log.PutLog(false, "x");
			log.Close();
			Assert.EndsWith("\tx", File.ReadAllText(Path.Combine(folder, "renamed.txt")).TrimEnd());
			// Today's file from the constructor stays empty because writing went to the new name.
			Assert.Equal("", File.ReadAllText(Path.Combine(folder, today)));
		}

		[Fact]
		public void RefusesWhatIsNotAllowed()
		{
			LogFile log = new LogFile(folder);
			Assert.Throws<IOException>(() => log.PutLog(false, "a"));
			Assert.Throws<IOException>(() => log.FileName = "a?.txt");
			Assert.Throws<IOException>(() => log.FileName = "a/b.txt");
			log.Open();
			Assert.Throws<IOException>(() => log.PathName = folder);
			Assert.Throws<IOException>(() => log.FileName = "other.txt");
			log.Close();
			// A file path given as the folder fails construction with a plain Exception wrapping
			// the cause.
			Exception e = Assert.Throws<Exception>(() => new LogFile(Path.Combine(folder, today)));
			Assert.Equal("ログファイルの初期化は失敗しました。", e.Message);
			Assert.NotNull(e.InnerException);
		}
	}
}
