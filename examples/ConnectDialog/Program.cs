using System;

namespace ConnectDialog
{
	/// <summary>
	/// Opens the connection dialog on the connection string given as the first argument, and prints
	/// the string that it returns (empty when cancelled).
	/// </summary>
	class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Console.WriteLine(MSDEAssist.EditConnection.Edit(args.Length > 0 ? args[0] : "", "Connect to SQL Server", true));
		}
	}
}
