// Stand-in for SQL-DMO's Backup and Restore and the SQL Server work behind them: a backup file holds
// the database's name, the start time and a list of its files, then the bytes of each file.
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace SQLDMO
{
	[Guid("10021F09-E260-11CF-AE68-00AA004A34D5")]
	public interface BackupSink
	{
		void Complete(string Message);
		void PercentComplete(string Message, int Percent);
		void NextMedia(string Message);
	}

	[Guid("10023206-E260-11CF-AE68-00AA004A34D5")]
	public interface RestoreSink
	{
		void Complete(string Message);
		void PercentComplete(string Message, int Percent);
		void NextMedia(string Message);
	}

	/// <summary>
	/// What Backup and Restore share: the media, the connection point that their sinks advise, and the
	/// copying of a database's files with progress.
	/// </summary>
	public abstract class MediaOperation : UCOMIConnectionPointContainer, UCOMIConnectionPoint
	{
		internal static readonly string[] FileListColumns = {"LogicalName", "Type", "PhysicalName", "Size"};
		private Type sinkType;
		private Hashtable sinks = new Hashtable();
		private int lastCookie = 0;

		protected MediaOperation(Type sinkType)
		{
			this.sinkType = sinkType;
		}

		public string Devices { get; set; }
		public string Files { get; set; }
		public string Database { get; set; }

		/// <summary>
		/// The items of a multistring such as "[Shop_Data],[/data/Shop_Data.mdf]": split at commas
		/// outside square brackets, with the brackets removed.
		/// </summary>
		internal static string[] Items(string multistring)
		{
			MatchCollection matches = Regex.Matches(multistring == null ? "" : multistring, @"\[([^\]]*)\]|[^,\[]+");
			string[] items = new string[matches.Count];
			for (int i = 0; i < items.Length; i++)
				items[i] = matches[i].Groups[1].Success ? matches[i].Groups[1].Value : matches[i].Value.Trim();
			return items;
		}

		protected string MediaFile
		{
			get { return Items(Files)[0]; }
		}

		protected void Copy(Stream from, Stream to, long length, ref long done, long total)
		{
			byte[] buffer = new byte[65536];
			while (length > 0)
			{
				int read = from.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
				if (read == 0)
					throw new EndOfStreamException("The backup set in " + MediaFile + " is incomplete.");
				to.Write(buffer, 0, read);
				length -= read;
				done += read;
				NotifyPercent(done * 100 / total);
			}
		}

		/// <summary>
		/// Calls the sink interface's method on every advised sink.
		/// </summary>
		protected void Notify(string method, params object[] args)
		{
			foreach (object sink in sinks.Values)
				sinkType.GetMethod(method).Invoke(sink, args);
		}

		protected void NotifyPercent(long percent)
		{
			Notify("PercentComplete", percent + " percent processed.", (int)percent);
		}

		/// <summary>
		/// Ends an operation: with no bytes copied, Copy reported no progress, so 100 is reported here.
		/// </summary>
		protected void Finish(long total, string message)
		{
			if (total == 0)
				NotifyPercent(100);
			Notify("Complete", message);
		}

		public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
		{
			if (riid != sinkType.GUID)
				throw new COMException("No connection point for " + riid, unchecked((int)0x80040200));
			ppCP = this;
		}

		public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum)
		{
			throw new NotSupportedException();
		}

		public void GetConnectionInterface(out Guid pIID)
		{
			pIID = sinkType.GUID;
		}

		public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC)
		{
			ppCPC = this;
		}

		public void Advise(object pUnkSink, out int pdwCookie)
		{
			pdwCookie = ++lastCookie;
			sinks[pdwCookie] = pUnkSink;
		}

		public void Unadvise(int dwCookie)
		{
			sinks.Remove(dwCookie);
		}

		public void EnumConnections(out UCOMIEnumConnections ppenum)
		{
			throw new NotSupportedException();
		}
	}

	public class Backup : MediaOperation
	{
		public bool Initialize { get; set; }

		public Backup() : base(typeof(BackupSink)) {}

		/// <summary>
		/// Writes the database's data and log files into the one backup file.
		/// </summary>
		public void SQLBackup(SQLServer2Class ServerObject)
		{
			_Database db = ServerObject.Databases.Item(Database, "dbo");
			string[] kinds = {"_Data", "_Log"};
			long total = 0;
			using (BinaryWriter writer = new BinaryWriter(File.Create(MediaFile)))
			{
				writer.Write(db.Name);
				writer.Write(DateTime.Now.ToString("s"));
				writer.Write(kinds.Length);
				foreach (string kind in kinds)
				{
					long size = new FileInfo(db.FilePath(kind)).Length;
					writer.Write(db.Name + kind);
					writer.Write(kind == "_Data" ? "D" : "L");
					writer.Write(db.FilePath(kind));
					writer.Write(size.ToString());
					total += size;
				}
				long done = 0;
				foreach (string kind in kinds)
					using (FileStream file = File.OpenRead(db.FilePath(kind)))
						Copy(file, writer.BaseStream, file.Length, ref done, total);
			}
			Finish(total, "BACKUP DATABASE successfully processed database '" + db.Name + "'.");
		}
	}

	public class BackupClass : Backup {}

	public class Restore : MediaOperation
	{
		public string RelocateFiles { get; set; }
		public bool ReplaceDatabase { get; set; }

		public Restore() : base(typeof(RestoreSink)) {}

		/// <summary>
		/// Opens the backup file and reads its header: the database name, the start time, and a row
		/// of FileListColumns for each file. The reader is left at the first file's bytes.
		/// </summary>
		private BinaryReader ReadHeader(out string database, out string startDate, out ArrayList files)
		{
			BinaryReader reader = new BinaryReader(File.OpenRead(MediaFile));
			database = reader.ReadString();
			startDate = reader.ReadString();
			files = new ArrayList();
			for (int count = reader.ReadInt32(); count > 0; count--)
				files.Add(new string[] {reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString()});
			return reader;
		}

		public QueryResults ReadFileList(SQLServer2Class ServerObject)
		{
			string database, startDate;
			ArrayList files;
			ReadHeader(out database, out startDate, out files).Close();
			return new QueryResults(FileListColumns, files);
		}

		public QueryResults ReadBackupHeader(SQLServer2Class ServerObject)
		{
			string database, startDate;
			ArrayList files;
			ReadHeader(out database, out startDate, out files).Close();
			ArrayList rows = new ArrayList();
			rows.Add(new string[] {database, startDate});
			return new QueryResults(new string[] {"DatabaseName", "BackupStartDate"}, rows);
		}

		public QueryResults ReadMediaHeader(SQLServer2Class ServerObject)
		{
			string database, startDate;
			ArrayList files;
			ReadHeader(out database, out startDate, out files).Close();
			ArrayList rows = new ArrayList();
			rows.Add(new string[] {Path.GetFileName(MediaFile), startDate, files.Count.ToString()});
			return new QueryResults(new string[] {"MediaName", "MediaDate", "FileCount"}, rows);
		}

		/// <summary>
		/// Writes each file of the backup to the path that RelocateFiles pairs with its logical name,
		/// else back to the path it was backed up from.
		/// </summary>
		public void SQLRestore(SQLServer2Class ServerObject)
		{
			string database, startDate;
			ArrayList files;
			Hashtable relocate = new Hashtable();
			string[] pairs = Items(RelocateFiles);
			for (int i = 0; i + 1 < pairs.Length; i += 2)
				relocate[pairs[i]] = pairs[i + 1];
			long total = 0;
			using (BinaryReader reader = ReadHeader(out database, out startDate, out files))
			{
				long done = 0;
				foreach (string[] file in files)
					total += long.Parse(file[3]);
				foreach (string[] file in files)
				{
					string path = relocate.Contains(file[0]) ? (string)relocate[file[0]] : file[2];
					using (FileStream target = File.Create(path))
						Copy(reader.BaseStream, target, long.Parse(file[3]), ref done, total);
				}
			}
			Finish(total, "RESTORE DATABASE successfully processed database '" + Database + "'.");
		}
	}

	public class RestoreClass : Restore {}

	public class QueryResults
	{
		private string[] columns;
		private ArrayList rows;

		internal QueryResults(string[] columns, ArrayList rows)
		{
			this.columns = columns;
			this.rows = rows;
		}

		/// <summary>
		/// The whole result: the column names, a row of dashes under them, then the data rows.
		/// </summary>
		public string GetRangeString(object Top, object Left, object Bottom, object Right, object RowDelimiter, object ColDelimiter, object ColWidths)
		{
			string[] dashes = new string[columns.Length];
			for (int i = 0; i < columns.Length; i++)
				dashes[i] = new string('-', columns[i].Length);
			string[] lines = new string[rows.Count + 2];
			lines[0] = string.Join((string)ColDelimiter, columns);
			lines[1] = string.Join((string)ColDelimiter, dashes);
			for (int i = 0; i < rows.Count; i++)
				lines[i + 2] = string.Join((string)ColDelimiter, (string[])rows[i]);
			return string.Join((string)RowDelimiter, lines);
		}
	}
}
