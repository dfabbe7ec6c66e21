using System;
using System.Collections;

namespace MSDEAssist
{
	internal class SqlLocator
	{
		/// <summary>
		/// The SQL Server instances that SQL-DMO sees on this machine: "(local)", ".", "localhost", the
		/// machine's name or machine-name\instance. Null when there are none.
		/// </summary>
		internal static string[] GetLocalServers()
		{
			SQLDMO.NameList names = new SQLDMO.ApplicationClass().ListAvailableSQLServers();
			string machine = Environment.MachineName.ToLower();
			ArrayList local = new ArrayList();
			for (int i = 1; i <= names.Count; i++)
			{
				string name = names.Item(i).ToLower();
				if (name == "(local)" || name == "." || name == "localhost" || name == machine || name.StartsWith(machine + "\\"))
					local.Add(names.Item(i));
			}
			if (local.Count == 0)
				return null;
			return (string[])local.ToArray(typeof(string));
		}
	}
}
