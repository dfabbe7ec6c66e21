/*
 * Tests the backup, restore, server-listing and connection-string code against a temporary
 * directory tree that SQLDMO_ROOT points to, where each subdirectory serves as a server instance
 * holding data, log and logins files. The constructor builds that tree before each test, and
 * Dispose clears the variable and deletes the tree. BackupShop, CountDialogs and PickStoppedServer
 * are shared steps, and CountDialogs closes modal windows so the tests never wait on a user.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MSDEAssist.Tests
{
	/// <summary>
	/// Each test gets a stand-in root of its own with the instance "(local)", a database Shop and the
	/// login sa/pw. SQLDMO_ROOT is one setting for the process, so the tests stay in this one class,
	/// which xunit does not run in parallel.
	/// </summary>
	public class BackupRestoreTests : IDisposable
	{
		/// <summary>
		/// A fresh GUID per test instance keeps each root apart, so files left by one test never
		/// reach another.
		/// </summary>
		readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		readonly string instance;
		/// <summary>
		/// Kept as a field so the restore test can compare the restored data file byte for byte.
		/// </summary>
		readonly byte[] shopData = {1, 2, 3, 4, 5};

		public BackupRestoreTests()
		{
			instance = Path.Combine(root, "(local)");
			Directory.CreateDirectory(instance);
			File.WriteAllBytes(Path.Combine(instance, "Shop_Data.mdf"), shopData);
			File.WriteAllBytes(Path.Combine(instance, "Shop_Log.ldf"), new byte[] {9});
			// One login per line as name=password; the connection test accepts sa/pw and expects a
			// COMException for any other password.
			File.WriteAllText(Path.Combine(instance, "logins"), "sa=pw\n");
			Environment.SetEnvironmentVariable("SQLDMO_ROOT", root);
		}

		public void Dispose()
		{
			// Cleared before the delete so nothing run later resolves instances under a root that
			// no longer exists.
			Environment.SetEnvironmentVariable("SQLDMO_ROOT", null);
			Directory.Delete(root, true);
		}

		string BackupShop(DMOHelper dmo)
		{
			string file = Path.Combine(root, "Shop Backup.bak");
			dmo.BackupDatabase("Shop", file);
			return file;
		}

		/// <summary>
		/// Runs the action while a timer closes each modal window that opens, and counts those windows.
		/// </summary>
		int CountDialogs(ThreadStart action)
		{
			int count = 0;
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 200;
			// A Forms timer ticks on the UI thread, and a modal window's own message loop keeps it
			// ticking while the action is blocked inside that window.
			timer.Tick += delegate
			{
				// Modal forms are gathered first because closing a form changes
				// Application.OpenForms, and changing it while enumerating would throw.
				ArrayList modal = new ArrayList();
				foreach (Form form in Application.OpenForms)
					if (form.Modal && form.Visible)
						modal.Add(form);
				foreach (Form form in modal)
				{
					count++;
					form.Close();
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				// Disposing stops the timer, so it cannot close windows opened by later steps.
				timer.Dispose();
			}
			return count;
		}

		/// <summary>
		/// The wizard lists a second instance, "localhost", which stops before the user picks it.
		/// </summary>
		void PickStoppedServer(Form wizard)
		{
			string stopped = Path.Combine(root, "localhost");
			Directory.CreateDirectory(stopped);
			// Shown while "localhost" still exists so the list includes it; the folder is then
			// removed, so choosing it reaches a stopped instance.
			wizard.Show();
			Directory.Delete(stopped);
			ComboBox servers = (ComboBox)wizard.Controls.Find("cboServers", true)[0];
			// Exactly one modal window, the error for the stopped server, must appear when item 1
			// is chosen.
			Assert.Equal(1, CountDialogs(delegate { servers.SelectedIndex = 1; }));
			wizard.Close();
		}

		[Fact]
		public void BackupWritesTheDatabaseAndReportsProgressInOrder()
		{
			using (DMOHelper dmo = new DMOHelper())
			{
				ArrayList events = new ArrayList();
				dmo.ProcessBegin += delegate { events.Add("begin"); };
				dmo.PercentComplete += delegate(object sender, DMOHelper.ProgressEventArgs e) { events.Add(e.PercentComplete); };
				dmo.ProcessEnd += delegate { events.Add("end"); };
				dmo.Connect("(local)");
				string file = BackupShop(dmo);

				Assert.True(File.Exists(file));
				Assert.Equal("begin", events[0]);
				// The second-to-last event must be 100, so the final percentage is reported before
				// "end".
				Assert.Equal(100, events[events.Count - 2]);
				Assert.Equal("end", events[events.Count - 1]);
				Assert.Equal("Shop", dmo.ReadBackupHeader(file).Tables[0].Rows[0]["DatabaseName"]);

				// Each run shows only its own progress window at the end.
				Assert.Equal(2, CountDialogs(delegate
				{
					Progress.DisplayProgress("Backup Database", "first", dmo);
					BackupShop(dmo);
					Progress.DisplayProgress("Backup Database", "second", dmo);
					BackupShop(dmo);
				}));
			}
			PickStoppedServer(new frmBackup());
		}

		[Fact]
		public void RestoreCreatesThenReplacesTheDatabaseInTheDefaultDataPath()
		{
			using (DMOHelper dmo = new DMOHelper())
			{
				dmo.Connect("(local)");
				string file = BackupShop(dmo);
				dmo.RestoreDatabase("Shop2", file);
				// The restore writes <name>_Data.mdf into the server's default data folder, so
				// this path names the restored file.
				string restored = Path.Combine(dmo.DefaultDataPath(), "Shop2_Data.mdf");

				Assert.Contains("Shop2", (object[])dmo.Databases);
				Assert.Equal(shopData, File.ReadAllBytes(restored));

				// Overwriting with other bytes shows that the next restore replaces the existing
				// database instead of leaving it as it is.
				File.WriteAllBytes(restored, new byte[] {7});
				dmo.RestoreDatabase("Shop2", file);
				Assert.Equal(shopData, File.ReadAllBytes(restored));
			}
			PickStoppedServer(new frmRestore());
		}

		[Fact]
		public void LocalServersAreTheInstancesOrNullWhenThereAreNone()
		{
			Assert.Equal(new string[] {"(local)"}, SqlLocator.GetLocalServers());
			// With its only instance folder gone, the locator returns null, not an empty array.
			Directory.Delete(instance, true);
			Assert.Null(SqlLocator.GetLocalServers());
		}

		[Fact]
		public void ConnectionStringsKeepTheirValuesAndLoginsAreChecked()
		{
			using (EditConnection dialog = new EditConnection())
			{
				dialog.ParseConnection("Data Source=(local);Initial Catalog=Shop;User ID=sa;Password=pw");
				// The output is rebuilt in a fixed order, with Persist Security Info first,
				// Initial Catalog last and a trailing semicolon, whatever order the input had.
				Assert.Equal("Persist Security Info=False;Data Source=(local);User ID=sa;Password=pw;Initial Catalog=Shop;", dialog.ConnectionString);
				dialog.ParseConnection("Server=(local);Integrated Security=SSPI");
				Assert.Contains("Integrated Security=SSPI;", dialog.ConnectionString);
				dialog.ParseConnection("Server=(local);Integrated Security=False;User ID=sa;Password=pw");
				Assert.Contains("User ID=sa;Password=pw;", dialog.ConnectionString);
			}
			using (DMOHelper dmo = new DMOHelper())
			{
				dmo.Connect("Server=(local);uid=sa;pwd=pw");
				Assert.Throws<System.Runtime.InteropServices.COMException>(delegate { dmo.Connect("Server=(local);uid=sa;pwd=wrong"); });
			}
		}

		[Fact]
		public void FailuresLeaveTheHelperDisconnectedOrRaiseProcessError()
		{
			using (DMOHelper dmo = new DMOHelper())
			{
				Assert.ThrowsAny<Exception>(delegate { dmo.Connect("NoSuchServer"); });
				// The failed connect leaves the helper unconnected, so a backup is refused with
				// InvalidOperationException.
				Assert.Throws<InvalidOperationException>(delegate { BackupShop(dmo); });

				string error = null;
				// The handler keeps the message while the exception still propagates; the message
				// must name the missing database.
				dmo.ProcessError += delegate(object sender, DMOHelper.ProgressEventArgs e) { error = e.Message; };
				dmo.Connect("(local)");
				Assert.ThrowsAny<Exception>(delegate { dmo.BackupDatabase("NoSuchDb", Path.Combine(root, "x.bak")); });
				Assert.Contains("NoSuchDb", error);
			}
		}
	}
}
