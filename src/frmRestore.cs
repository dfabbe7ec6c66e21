/*
 * Follows the same steps as the backup form, but restores instead: the user picks a local server
 * and database, then an existing backup file, and the database on that server is restored from it.
 * The server list comes from SqlLocator. Selecting a server connects a fresh DMOHelper, whose
 * database names fill the second list. A progress window is subscribed to that helper before
 * RestoreDatabase runs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
 
namespace MSDEAssist
{
	public partial class frmRestore : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.ComboBox cboDatabase;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.OpenFileDialog ofd1;
		private System.Windows.Forms.Button cmdRestore;
		private System.Windows.Forms.ComboBox cboServers;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Holds the helper for the server selected last; each server change replaces it.
		/// </summary>
		private DMOHelper dmo		= null;
		private System.ComponentModel.Container components = null;
 
		public frmRestore()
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

		private void frmRestore_Load(object sender, EventArgs e)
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
			if(cboDatabase.Items.Count > 0)
			{
				cboDatabase.SelectedIndex	= 0;
				cboDatabase.Enabled = true;
			}
			else
				cboDatabase.Enabled = false;
			}
 
		public static void PerformRestore()
        {
            frmRestore fr = new frmRestore();
            fr.ShowDialog();
        }
            
		private void cmdRestore_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Reads the combo's Text rather than indexing Items, so having no selection does
				// not throw at this point.
				string db = cboDatabase.Text;
				DialogResult dr = ofd1.ShowDialog();
				if(dr != DialogResult.OK)
					return;
				string path	= ofd1.FileName;
				if(path == "")
					return;

				// Subscribing the progress window before RestoreDatabase lets it receive every
				// event of the run.
				Progress.DisplayProgress("Restore Database","Performing restore of database [" + db + "] from " + path, dmo);
				dmo.RestoreDatabase(db, path);
			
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
				// Errors from connecting or listing databases go to Globals.PublishError, and the
				// database list stays cleared.
				LoadDatabases();
			}
			catch(Exception exThrown)
			{
				Globals.PublishError(exThrown);
			}
		}
 
	}
}
