/*
 * Wraps the SQL-DMO COM library to connect to a SQL Server instance, start and stop it, list
 * registered servers and databases, and back up and restore databases while reporting progress
 * through .NET events. The sqlServer field holds the current connection. Connect sets it, while
 * Disconnect, Stop and a failed connect clear it, and most members throw InvalidOperationException
 * while it is null. Backup and restore attach a nested COM sink for the length of the call, which
 * forwards DMO progress callbacks to the On... methods that raise the events. Backup-file reads
 * turn DMO query results into string-typed DataSets, and RestoreDatabase uses them to find the
 * logical file names to relocate.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using SQLDMO;

namespace MSDEAssist {
	internal class DMOHelper : IDisposable {
		/// <summary>
		/// Payload for every progress event; PercentComplete is 0 for begin, end, media and error
		/// notices and 100 for completion.
		/// </summary>
		public class ProgressEventArgs : EventArgs {
			public readonly string Message;
			public readonly int PercentComplete;
			ProgressEventArgs() {}
			internal ProgressEventArgs(string message, int percent) {
				this.Message = message;
				this.PercentComplete = percent;
			}
		}
		public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

		/// <summary>
		/// Message of the InvalidOperationException thrown by members that need sqlServer to be
		/// set.
		/// </summary>
		private const String ERR_NOTCONNECTED = "Not connected to a SQL Server instance";
		private SQLDMO.ApplicationClass sqlApp;
		/// <summary>
		/// Null whenever there is no live connection; members test this field to decide whether
		/// they may run.
		/// </summary>
		private SQLDMO.SQLServer2Class sqlServer;
		private ProgressEventHandler processBeginHandler;
		private ProgressEventHandler completeHandler;
		private ProgressEventHandler percentCompleteHandler;
		private ProgressEventHandler nextMediaHandler;
		private ProgressEventHandler processEndHandler;
		private ProgressEventHandler processErrorHandler;

		public DMOHelper() {
			sqlApp = new SQLDMO.ApplicationClass();
			sqlServer = null;
		}

		/// <summary>
		/// Disconnects if connected and logs any failure instead of throwing, then drops both COM
		/// references. Because sqlApp becomes null, the finalizer's later check skips a second
		/// Dispose.
		/// </summary>
		public void Dispose() {
			try {
				if (sqlServer != null) Disconnect();
			} catch(Exception ex) {
				Debug.WriteLine(ex.ToString());
			} finally {
				sqlApp = null;
				sqlServer = null;
			}
		}

		~DMOHelper() {
			if (sqlApp != null) Dispose();
		}

		public event ProgressEventHandler ProcessBegin {
			add { this.processBeginHandler += value; }
			remove { this.processBeginHandler -= value; }
		}

		public event ProgressEventHandler Complete {
			add { this.completeHandler += value; }
			remove { this.completeHandler -= value; }
		}

		public event ProgressEventHandler PercentComplete {
			add { this.percentCompleteHandler += value; }
			remove { this.percentCompleteHandler -= value; }
		}

		public event ProgressEventHandler NextMedia {
			add { this.nextMediaHandler += value; }
			remove { this.nextMediaHandler -= value; }
		}

		public event ProgressEventHandler ProcessEnd {
			add { this.processEndHandler += value; }
			remove { this.processEndHandler -= value; }
		}

		public event ProgressEventHandler ProcessError {
			add { this.processErrorHandler += value; }
			remove { this.processErrorHandler -= value; }
		}

		/// <summary>
		/// Each On... raiser swallows exceptions from handlers, so a faulty subscriber cannot abort
		/// a running backup or restore.
		/// </summary>
		internal void OnBegin() {
			try {
				if (processBeginHandler != null)
					processBeginHandler(this, new ProgressEventArgs("The process has been started", 0));
			} catch {}
		}

		internal void OnEnd() {
			try {
				if (processEndHandler != null)
					processEndHandler(this, new ProgressEventArgs("The process has ended", 0));
			} catch {}
		}

		internal void OnComplete(string message) {
			try {
				Debug.WriteLine("OnComplete: " + message);
				if (completeHandler != null)
					completeHandler(this, new ProgressEventArgs(message, 100));
			} catch {}
		}

		internal void OnPercentComplete(string message, int percent) {
			try {
				Debug.WriteLine("OnPercentComplete: " + message + " " + percent + "%");
				if (percentCompleteHandler != null)
					percentCompleteHandler(this, new ProgressEventArgs(message, percent));
			} catch {}
		}

		internal void OnNextMedia(string message) {
			try {
				Debug.WriteLine("OnNextMedia: " + message);
				if (nextMediaHandler != null)
					nextMediaHandler(this, new ProgressEventArgs(message, 0));
			} catch {}
		}

		/// <summary>
		/// Parses a semicolon-separated string, matching keys case-insensitively but without
		/// trimming them. For example, "server=(local);uid=sa;pwd=x" gives server "(local)" and
		/// user "sa". A string with no server or data source key is used whole as the server name.
		/// An empty string returns without connecting.
		/// </summary>
		internal void Connect(string ConnectionString) {
			if (ConnectionString == "") return;
			string Server = ConnectionString;
			string Username = "";
			string Password = "";
			string[] parms = ConnectionString.Split(';');
			foreach(string parm in parms) {
				int index = parm.IndexOf('=');
				if (index == -1) {
					continue;
				}
				string key = parm.Substring(0, index).ToLower();
				string data = parm.Substring(index + 1);
				switch(key) {
					case "server":
					case "data source":
						Server = data;
						break;
					case "uid":
					case "user id":
						Username = data;
						break;
					case "password":
					case "pwd":
						Password = data;
						break;
				}
			}
			Connect(Server, Username, Password);
		}

		/// <summary>
		/// Any existing connection is dropped first. An empty or null username switches to a secure
		/// login, and the password is then ignored. If construction or connecting fails, sqlServer
		/// is reset to null before the exception is rethrown.
		/// </summary>
		public void Connect(string server, string username, string password) {
			if (sqlServer != null) Disconnect();
			try {
				sqlServer = new SQLDMO.SQLServer2Class();
				if (username == null || username == "") {
					sqlServer.LoginSecure = true;
					sqlServer.Connect(server, null, null);
				} else
					sqlServer.Connect(server, username, password);
			} catch (Exception ex) {
				sqlServer = null;
				throw ex;
			}
		}
		
		/// <summary>
		/// Throws when not connected, but the finally block still leaves sqlServer null in every
		/// case.
		/// </summary>
		public void Disconnect() {
			try {
				if (sqlServer == null) throw new InvalidOperationException(ERR_NOTCONNECTED);
				sqlServer.DisConnect();
			} finally {
				sqlServer = null;
			}
		}

		/// <summary>
		/// Missing.Value fills the optional COM arguments. On failure the error is published and
		/// false returned instead of throwing, and sqlServer is left null.
		/// </summary>
		public bool Start(string server) {
			try {
				object dummy = System.Reflection.Missing.Value;
				sqlServer = new SQLDMO.SQLServer2Class();
				sqlServer.Start(false, server, dummy, dummy);
				return true;
			} catch (Exception ex) {
				sqlServer = null;
				Globals.PublishError(ex);
				return false;
			}
		}

		/// <summary>
		/// Like Disconnect, sqlServer is null afterwards whether or not Stop succeeded.
		/// </summary>
		public void Stop() {
			try {
				if (sqlServer == null) throw new InvalidOperationException(ERR_NOTCONNECTED);
				sqlServer.Stop();
			} finally {
				sqlServer = null;
			}
		}

		/// <summary>
		/// Looks the database up with owner "dbo" and returns null, not an exception, when the
		/// lookup fails.
		/// </summary>
		public SQLDMO._Database Database(string name) {
			if (sqlServer == null) throw new InvalidOperationException(ERR_NOTCONNECTED);
			try {
				return sqlServer.Databases.Item(name, "dbo");
			} catch {
				return null;
			}
		}

		/// <summary>
		/// Returns null if the database cannot be created.
		/// </summary>
		public SQLDMO.DatabaseClass CreateDatabase(string name) {
			if (sqlServer == null) throw new InvalidOperationException(ERR_NOTCONNECTED);
			try {
				SQLDMO.DatabaseClass db = new SQLDMO.DatabaseClass();
				db.Name = name;
				sqlServer.Databases.Add(db);
				return db;
			} catch {
				return null;
			}
		}

		/// <summary>
		/// Any existing file at the target path is deleted before the backup runs. A path
		/// containing a space is wrapped in square brackets before being passed to DMO.
		/// </summary>
		public void BackupDatabase(string DatabaseName, string BackupFile) {
			if (sqlServer == null) throw new InvalidOperationException(ERR_NOTCONNECTED);
			if (File.Exists(BackupFile)) File.Delete(BackupFile);
			SQLDMO.Backup backup = new SQLDMO.BackupClass();
			if (BackupFile.IndexOf(' ') != -1) BackupFile = "[" + BackupFile + "]";
			backup.Devices = backup.Files;
			backup.Files = BackupFile;
			backup.Database = DatabaseName;
			backup.Initialize = true;
			// The sink raises ProcessBegin when attached and ProcessEnd when disposed, so both
			// fire around the backup even when it fails.
			using (new BackupSink(this, backup)) {
				try {
					backup.SQLBackup(sqlServer);
				} catch (Exception ex) {
					// Reports the failure through ProcessError, ignoring handler exceptions, and
					// then rethrows the original exception to the caller.
					try {
						if (processErrorHandler != null)
							processErrorHandler(this, new ProgressEventArgs(ex.Message, 0));
					} catch {}
					throw ex;
				}
			}
		}

		/// <summary>
		/// Derives the directory from master's first file in its first filegroup (DMO collections
		/// start at 1). For example, "C:\Data\master.mdf" becomes "C:\Data\" with the trailing
		/// separator kept. A name without a separator is returned unchanged.
		/// </summary>
		public string DefaultDataPath() {
			if (sqlServer == null) throw new InvalidOperationException(ERR_NOTCONNECTED);
			SQLDMO._Database masterDB = Database("master");
			if (masterDB == null) throw new Exception("Could not determine the default database file path");
			string path = masterDB.FileGroups.Item(1).DBFiles.Item(1).PhysicalName;
			int p = path.LastIndexOf(Path.DirectorySeparatorChar);
			if (p != -1) path = path.Substring(0, p + 1);
			return path;
		}

		/// <summary>
		/// Asks DMO for the whole result as one string, using control characters 0x01 and 0x02 as
		/// row and field separators. Row 0 supplies the column names, and every column is typed
		/// string. Row 1 is never read, and rows from index 2 on become data rows with trimmed
		/// values. For example, "A␂B␁x␂y␁1␂2" gives columns A and B and one row holding 1 and 2.
		/// </summary>
		public DataSet QueryResultsToDataSet(SQLDMO.QueryResults results) {
			object dummy = System.Reflection.Missing.Value;
			char RowSeparator = (char)0x0001;
			char FieldSeparator = (char)0x0002;
			string value = results.GetRangeString(dummy, dummy, dummy, dummy, RowSeparator.ToString(), FieldSeparator.ToString(), dummy);
			DataSet ds = new DataSet();
			DataTable dt = ds.Tables.Add("Results");
			string[] rows = value.Split(RowSeparator);
			string[] line = rows[0].Split(FieldSeparator);
			int i;
			for(i = 0; i < line.Length; i++)
				dt.Columns.Add(line[i].Trim(), typeof(string));
			for(i = 2; i < rows.Length; i++) {
				DataRow row = dt.NewRow();
				line = rows[i].Split(FieldSeparator);
				for(int j = 0; j < line.Length; j++)
					row[j] = line[j].Trim();
				row.EndEdit();
				dt.Rows.Add(row);
			}
			return ds;
		}

		/// <summary>
		/// The three backup readers each point a fresh Restore object at the file and convert DMO's
		/// result set with QueryResultsToDataSet.
		/// </summary>
		public DataSet ReadBackupHeader(string BackupFile) {
			if (sqlServer == null) throw new InvalidOperationException(ERR_NOTCONNECTED);
			SQLDMO.Restore restore = new SQLDMO.RestoreClass();
			restore.Devices = restore.Files;
			restore.Files = BackupFile;			
			SQLDMO.QueryResults rs = restore.ReadBackupHeader(sqlServer);
			return QueryResultsToDataSet(rs);
		}

		public DataSet ReadBackupFileList(string BackupFile) {
			if (sqlServer == null) throw new InvalidOperationException(ERR_NOTCONNECTED);
			SQLDMO.Restore restore = new SQLDMO.RestoreClass();
			restore.Devices = restore.Files;
			restore.Files = BackupFile;
			SQLDMO.QueryResults rs = restore.ReadFileList(sqlServer);
			return QueryResultsToDataSet(rs);
		}

		public DataSet ReadBackupMediaHeader(string BackupFile) {
			if (sqlServer == null) throw new InvalidOperationException(ERR_NOTCONNECTED);
			SQLDMO.Restore restore = new SQLDMO.RestoreClass();
			restore.Devices = restore.Files;
			restore.Files = BackupFile;
			SQLDMO.QueryResults rs = restore.ReadMediaHeader(sqlServer);
			return QueryResultsToDataSet(rs);
		}

		/// <summary>
		/// Returns the LogicalName of the first file-list row whose Type matches. It throws
		/// IndexOutOfRangeException if no row matches.
		/// </summary>
		private string GetLogicalFileName(DataSet files, string type) {
			DataRow[] rows = files.Tables[0].Select("Type='" + type + "'");
			return rows[0]["LogicalName"].ToString();
		}

		/// <summary>
		/// Reads the backup's file list to find the logical names of the first data ("D") and first
		/// log ("L") file. Each is then relocated to the given physical path.
		/// </summary>
		public void RestoreDatabase(string DatabaseName, string BackupFile, string DataFile, string LogFile) {
			if (BackupFile.IndexOf(' ') != -1) BackupFile = "[" + BackupFile + "]";			
			if (sqlServer == null) throw new InvalidOperationException(ERR_NOTCONNECTED);
			DataSet fileList = ReadBackupFileList(BackupFile);
			string DataFilename = GetLogicalFileName(fileList, "D");
			string LogFilename = GetLogicalFileName(fileList, "L");

			string RelocateFiles;
			// The relocation list is logical,physical pairs in brackets, for example
			// "[Shop_Data],[C:\D\a.mdf],[Shop_Log],[C:\D\a.ldf]".
			RelocateFiles = "[" + DataFilename + "],[" + DataFile + "],";
			RelocateFiles += "[" + LogFilename + "],[" + LogFile + "]";

			SQLDMO.Restore restore = new SQLDMO.RestoreClass();
			restore.Devices = restore.Files;
			restore.Files = BackupFile;
			restore.RelocateFiles = RelocateFiles;
			restore.Database = DatabaseName;
			// Lets the restore overwrite an existing database of the same name.
			restore.ReplaceDatabase = true;
			using (new RestoreSink(this, restore)) {
				try {
					restore.SQLRestore(sqlServer);
				} catch (Exception ex) {
					try {
						if (processErrorHandler != null)
							processErrorHandler(this, new ProgressEventArgs(ex.Message, 0));
					} catch {}
					throw ex;
				}
			}
		}
		
		/// <summary>
		/// Places both files in the server's default data directory. With path "C:\Data\" and name
		/// "Shop" this gives "C:\Data\Shop_Data.mdf" and "C:\Data\Shop_Log.ldf".
		/// </summary>
		public void RestoreDatabase(string DatabaseName, string BackupFile) {
			if (sqlServer == null) throw new InvalidOperationException(ERR_NOTCONNECTED);
			string DataPath = DefaultDataPath();
			string DataFile = DataPath + DatabaseName + "_Data.mdf";
			string LogFile = DataPath + DatabaseName + "_Log.ldf";
			RestoreDatabase(DatabaseName, BackupFile, DataFile, LogFile);
		}

		/// <summary>
		/// Works from sqlApp, so no connection is needed. It walks every server group and its
		/// registered servers with 1-based indexes. Any failure yields the single entry "(local)".
		/// </summary>
		public Array RegisteredServers {
			get {
				try {
					ArrayList ret = new ArrayList();
					for(int g = 1; g <= sqlApp.ServerGroups.Count; g++)
						for(int i = 1; i <= sqlApp.ServerGroups.Item(g).RegisteredServers.Count; i++)
							ret.Add(sqlApp.ServerGroups.Item(g).RegisteredServers.Item(i).Name);
					return ret.ToArray();
				} catch (Exception ex) {
					Debug.WriteLine(ex.ToString());
					return new string[]{"(local)"};
				}
			}
		}

		/// <summary>
		/// Requires a connection. A failure while enumerating is logged, and an empty array is
		/// returned.
		/// </summary>
		public Array Databases {
			get {
				if (sqlServer == null) throw new InvalidOperationException(ERR_NOTCONNECTED);
				try {
					ArrayList ret = new ArrayList();
					foreach (SQLDMO.Database db in sqlServer.Databases)
						ret.Add(db.Name);
					return ret.ToArray();
				} catch (Exception ex) {
					Debug.WriteLine(ex.ToString());
					return new string[]{};
				}
			}
		}

		/// <summary>
		/// COM event sink for a Backup object, bound to it through the connection point the GUID
		/// selects. Advise returns the cookie that Unadvise needs later.
		/// </summary>
		class BackupSink : SQLDMO.BackupSink, IDisposable {
			DMOHelper owner;
			UCOMIConnectionPointContainer container;
			UCOMIConnectionPoint point;
			int cookie;
			
			internal BackupSink(DMOHelper owner, SQLDMO.Backup backup) {
				this.owner = owner;
				try {
					container = (UCOMIConnectionPointContainer)backup;
					Guid guid = new Guid("10021F09-E260-11CF-AE68-00AA004A34D5");
					container.FindConnectionPoint(ref guid, out point);
					point.Advise(this, out cookie);
					// OnBegin runs only after Advise succeeds. On failure point is cleared, so
					// Dispose neither raises OnEnd nor unadvises.
					owner.OnBegin();
				} catch (Exception ex) {
					container = null;
					point = null;
					throw ex;
				}
			}
			/// <summary>
			/// Raises OnEnd before unadvising, and publishes errors instead of throwing. The fields
			/// are nulled, so the finalizer's later call does nothing.
			/// </summary>
			public void Dispose() {
				try {
					if (point != null) {
						owner.OnEnd();
						point.Unadvise(cookie);
					}
				} catch (Exception ex) {
					Globals.PublishError(ex);
				} finally {
					owner = null;
					container = null;
					point = null;
				}
			}
			
			~BackupSink() { Dispose(); }

			/// <summary>
			/// DMO calls these callbacks during the backup, and each forwards its message unchanged
			/// to the owner's raiser.
			/// </summary>
			public void Complete(string Message)
				{ owner.OnComplete(Message); }

			public void PercentComplete(string Message, int Percent)
				{ owner.OnPercentComplete(Message, Percent); }

			public void NextMedia(string Message)
				{ owner.OnNextMedia(Message); }
		}

		/// <summary>
		/// Same pattern as BackupSink, bound to a Restore object's progress connection point.
		/// </summary>
		class RestoreSink : SQLDMO.RestoreSink, IDisposable {
			DMOHelper owner;
			UCOMIConnectionPointContainer container;
			UCOMIConnectionPoint point;
			int cookie;
			
			internal RestoreSink(DMOHelper owner, SQLDMO.Restore restore) {
				this.owner = owner;
				try {
					container = (UCOMIConnectionPointContainer)restore;
					Guid guid = new Guid("10023206-E260-11CF-AE68-00AA004A34D5");
					container.FindConnectionPoint(ref guid, out point);
					point.Advise(this, out cookie);
					owner.OnBegin();
				} catch (Exception ex) {
					container = null;
					point = null;
					throw ex;
				}
			}
			/// <summary>
			/// Raises OnEnd and unadvises only if attaching succeeded, and clears the fields so the
			/// finalizer's call has no effect.
			/// </summary>
			public void Dispose() {
				try {
					if (point != null) {
						owner.OnEnd();
						point.Unadvise(cookie);
					}
				} catch (Exception ex) {
					Globals.PublishError(ex);
				} finally {
					owner = null;
					container = null;
					point = null;
				}
			}
			
			~RestoreSink() { Dispose(); }

			/// <summary>
			/// Restore progress callbacks forwarded to the owner, which raises Complete,
			/// PercentComplete and NextMedia.
			/// </summary>
			public void Complete(string Message)
				{ owner.OnComplete(Message); }

			public void PercentComplete(string Message, int Percent)
				{ owner.OnPercentComplete(Message, Percent); }

			public void NextMedia(string Message)
				{ owner.OnNextMedia(Message); }
		}
	}

}
