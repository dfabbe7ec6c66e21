/*
 * Lets the user pick a local server, one of its databases and a target file, then backs the
 * database up to that file. Loading fills the server list from SqlLocator. LoadDatabases, called
 * from the server selection handler, connects a new DMOHelper and lists its databases. On
 * Continue, the save dialog proposes a timestamped name, a progress window is attached to the same
 * helper, and only then does the backup run.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
 
namespace MSDEAssist
{
	public partial class frmBackup : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cboDatabase;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdContinue;
        private System.Windows.Forms.SaveFileDialog sfd1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cboServers;
		/// <summary>
		/// Replaced on each server change, so the backup and the progress window both use the
		/// helper of the server selected last.
		/// </summary>
		private DMOHelper dmo = null;
		private System.ComponentModel.Container components = null;
 
		public frmBackup()
		{
			InitializeComponent();
 
		}
 
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
 
		private void frmBackup_Load(object sender, System.EventArgs e)
		{
			try
			{
				cboServers.Items.Clear();
				cboDatabase.Items.Clear();
				string[] servers = SqlLocator.GetLocalServers();
				if(servers == null)
				{
					MessageBox.Show("There are no local Sql Server instances.  Backup/Restore Assistant will only work on the local server","No local server");
					Close();
				}
				else
				{
					cboServers.Items.Clear();
					for(int i=0;i<servers.Length;i++)
						cboServers.Items.Add(servers[i]);
					// Setting SelectedIndex raises SelectedIndexChanged for the first server.
					cboServers.SelectedIndex	= 0;
				}

			}
			catch(Exception exThrown)
			{
				Globals.PublishError(exThrown);
			}		
		}

		void LoadDatabases()
		{
			cboDatabase.Items.Clear();
			dmo	= new DMOHelper();
			dmo.Connect(cboServers.Text);
			foreach(string db in dmo.Databases)
				cboDatabase.Items.Add(db);
			// A server with no databases leaves nothing to select, so the box is disabled.
			if(cboDatabase.Items.Count > 0)
			{
				cboDatabase.SelectedIndex	= 0;
				cboDatabase.Enabled = true;
			}
			else
				cboDatabase.Enabled = false;
			}
 
		public static void PerformBackup()
        {
            frmBackup fb = new frmBackup();
            fb.ShowDialog();
        }
            
		string BuildDefaultBackupName()
		{
			string dbname = cboDatabase.Items[cboDatabase.SelectedIndex].ToString();
			dbname	= dbname + " Backup ";
			// For a database named Sales this gives "Sales Backup " followed by eight digits of
			// month, day and year, six digits of hours, minutes and seconds, then ".bak".
			dbname	= dbname + DateTime.Today.ToString("MMddyyyy")  + DateTime.Now.ToString("HHmmss");
            dbname += ".bak";

			return dbname;
		}
		private void cmdContinue_Click(object sender, System.EventArgs e)
		{
			try
			{
				string db = cboDatabase.Items[cboDatabase.SelectedIndex].ToString();
				sfd1.FileName		= BuildDefaultBackupName();
				DialogResult dr = sfd1.ShowDialog();
				if(dr != DialogResult.OK)
					return;
				string path	= sfd1.FileName;
				if(path == "")
					return;

				// The window subscribes to dmo's events here, before BackupDatabase starts, so the
				// whole run is reported.
				Progress.DisplayProgress("Backup Database","Performing backup of database [" + db + "] to " + path, dmo);
				dmo.BackupDatabase(db, path);
			
			}
			catch(Exception exThrown)
			{
				Globals.PublishError(exThrown);
			}		
 		}
 
		private void cboServers_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				LoadDatabases();
			}
			catch(Exception exThrown)
			{
				Globals.PublishError(exThrown);
			}
		}

    }
}
