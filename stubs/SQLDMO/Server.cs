// Stand-in for SQL-DMO and SQL Server: the server is a folder. Each folder under SQLDMO_ROOT is an
// instance, and database X of an instance is the files X_Data.mdf and X_Log.ldf in that folder.
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace SQLDMO
{
	/// <summary>
	/// A 1-based collection, as SQL-DMO's are.
	/// </summary>
	public class DmoCollection<T>
	{
		internal ArrayList items = new ArrayList();

		public int Count
		{
			get { return items.Count; }
		}

		public T Item(object Index)
		{
			return (T)items[(int)Index - 1];
		}
	}

	public class NameList : DmoCollection<string> {}

	public class ServerGroup
	{
		public DmoCollection<RegisteredServer> RegisteredServers = new DmoCollection<RegisteredServer>();
	}

	public class RegisteredServer
	{
		public string Name;
	}

	public class ApplicationClass
	{
		/// <summary>
		/// The stand-in holds no registered servers.
		/// </summary>
		public DmoCollection<ServerGroup> ServerGroups = new DmoCollection<ServerGroup>();

		internal static string Root
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("SQLDMO_ROOT");
				if (root == null || root == "")
					root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SQLDMO");
				return root;
			}
		}

		public NameList ListAvailableSQLServers()
		{
			NameList names = new NameList();
			if (Directory.Exists(Root))
				foreach (string folder in Directory.GetDirectories(Root))
					names.items.Add(Path.GetFileName(folder));
			names.items.Sort();
			return names;
		}
	}

	public class SQLServer2Class
	{
		private string folder;

		public bool LoginSecure { get; set; }

		public void Connect(string ServerName, string Login, string Password)
		{
			string path = Path.Combine(ApplicationClass.Root, ServerName);
			if (ServerName == "" || !Directory.Exists(path))
				throw new COMException("SQL Server does not exist or access denied.");
			if (!LoginSecure)
			{
				string logins = Path.Combine(path, "logins");
				if (!File.Exists(logins) || Array.IndexOf(File.ReadAllLines(logins), Login + "=" + Password) == -1)
					throw new COMException("Login failed for user '" + Login + "'.");
			}
			folder = path;
			foreach (string file in new string[] {"master_Data.mdf", "master_Log.ldf"})
				if (!File.Exists(Path.Combine(path, file)))
					File.Create(Path.Combine(path, file)).Close();
		}

		public void DisConnect()
		{
			folder = null;
		}

		/// <summary>
		/// Start and Stop have nothing to do: the stand-in runs in process.
		/// </summary>
		public void Start(bool StartMode, object Server, object Login, object Password) {}

		public void Stop() {}

		public Databases Databases
		{
			get { return new Databases(folder); }
		}
	}

	public class Databases : IEnumerable
	{
		private string folder;

		internal Databases(string folder)
		{
			this.folder = folder;
		}

		public _Database Item(object Index, object Owner)
		{
			DatabaseClass db = new DatabaseClass();
			db.Name = (string)Index;
			db.Folder = folder;
			if (!File.Exists(db.FilePath("_Data")))
				throw new COMException("Database '" + db.Name + "' does not exist.");
			return db;
		}

		public void Add(_Database Database)
		{
			Database.Folder = folder;
			new FileStream(Database.FilePath("_Data"), FileMode.CreateNew).Close();
			new FileStream(Database.FilePath("_Log"), FileMode.CreateNew).Close();
		}

		public IEnumerator GetEnumerator()
		{
			ArrayList list = new ArrayList();
			foreach (string file in Directory.GetFiles(folder, "*_Data.mdf"))
			{
				string name = Path.GetFileName(file);
				list.Add(Item(name.Substring(0, name.Length - "_Data.mdf".Length), "dbo"));
			}
			return list.GetEnumerator();
		}
	}

	public class _Database
	{
		internal string Folder;

		public string Name { get; set; }

		/// <summary>
		/// The full path of the data ("_Data") or log ("_Log") file; Name + kind is its logical name.
		/// </summary>
		internal string FilePath(string kind)
		{
			return Path.Combine(Folder, Name + kind + (kind == "_Data" ? ".mdf" : ".ldf"));
		}

		/// <summary>
		/// One filegroup, PRIMARY, holding the data file; the log belongs to no filegroup.
		/// </summary>
		public DmoCollection<FileGroup> FileGroups
		{
			get
			{
				FileGroup group = new FileGroup();
				_DBFile file = new _DBFile();
				file.PhysicalName = FilePath("_Data");
				group.DBFiles.items.Add(file);
				DmoCollection<FileGroup> groups = new DmoCollection<FileGroup>();
				groups.items.Add(group);
				return groups;
			}
		}
	}

	public class Database : _Database {}

	public class DatabaseClass : Database {}

	public class FileGroup
	{
		public DmoCollection<_DBFile> DBFiles = new DmoCollection<_DBFile>();
	}

	public class _DBFile
	{
		public string PhysicalName;
	}
}
