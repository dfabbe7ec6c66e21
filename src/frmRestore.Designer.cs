namespace MSDEAssist
{
	partial class frmRestore
	{
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cboServers = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cboDatabase = new System.Windows.Forms.ComboBox();
			this.cmdRestore = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.ofd1 = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(8, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(64, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(288, 32);
			this.label1.Text = "Choose a server, then choose or type the database to restore into, and press Restore to choose the backup file.";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(64, 51);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 16);
			this.label3.Text = "Server:";
			// 
			// cboServers
			// 
			this.cboServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboServers.Location = new System.Drawing.Point(128, 48);
			this.cboServers.Name = "cboServers";
			this.cboServers.Size = new System.Drawing.Size(224, 21);
			this.cboServers.TabIndex = 0;
			this.cboServers.SelectedIndexChanged += new System.EventHandler(this.cboServers_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(64, 83);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 16);
			this.label2.Text = "Database:";
			// 
			// cboDatabase
			// 
			this.cboDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.cboDatabase.Location = new System.Drawing.Point(128, 80);
			this.cboDatabase.Name = "cboDatabase";
			this.cboDatabase.Size = new System.Drawing.Size(224, 21);
			this.cboDatabase.TabIndex = 1;
			// 
			// cmdRestore
			// 
			this.cmdRestore.Location = new System.Drawing.Point(196, 116);
			this.cmdRestore.Name = "cmdRestore";
			this.cmdRestore.TabIndex = 2;
			this.cmdRestore.Text = "&Restore";
			this.cmdRestore.Click += new System.EventHandler(this.cmdRestore_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(277, 116);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.TabIndex = 3;
			this.cmdCancel.Text = "Cancel";
			// 
			// ofd1
			// 
			this.ofd1.Filter = "Backup files (*.bak)|*.bak|All files (*.*)|*.*";
			// 
			// frmRestore
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(360, 148);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cboServers);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cboDatabase);
			this.Controls.Add(this.cmdRestore);
			this.Controls.Add(this.cmdCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "frmRestore";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Restore Database";
			this.Load += new System.EventHandler(this.frmRestore_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
