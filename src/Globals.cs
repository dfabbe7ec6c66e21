using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace MSDEAssist
{
	internal class Globals
	{
		/// <summary>
		/// Tells the user of an error, and writes the whole exception to Debug.
		/// </summary>
		internal static void PublishError(Exception ex)
		{
			Debug.WriteLine(ex.ToString());
			MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
