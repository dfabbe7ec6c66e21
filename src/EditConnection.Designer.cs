namespace MSDEAssist
{
	partial class EditConnection
	{
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.chkWindowsAuth = new System.Windows.Forms.RadioButton();
			this.chkSQLAuth = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.txtLogin = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblDatabase = new System.Windows.Forms.Label();
			this.cboDatabase = new System.Windows.Forms.ComboBox();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(8, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 32);
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(48, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(264, 32);
			this.label1.Text = "Enter the server, how to log on to it, and the database.";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.txtServer);
			this.groupBox1.Location = new System.Drawing.Point(8, 48);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(304, 48);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Server";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 20);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 16);
			this.label2.Text = "Server name:";
			// 
			// txtServer
			// 
			this.txtServer.Location = new System.Drawing.Point(104, 17);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(184, 20);
			this.txtServer.TabIndex = 0;
			this.txtServer.TextChanged += new System.EventHandler(this.cboDatabase_TextChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.chkWindowsAuth);
			this.groupBox2.Controls.Add(this.chkSQLAuth);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.txtLogin);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.txtPassword);
			this.groupBox2.Location = new System.Drawing.Point(8, 104);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(304, 120);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Log on";
			// 
			// chkWindowsAuth
			// 
			this.chkWindowsAuth.Location = new System.Drawing.Point(8, 18);
			this.chkWindowsAuth.Name = "chkWindowsAuth";
			this.chkWindowsAuth.Size = new System.Drawing.Size(280, 20);
			this.chkWindowsAuth.TabIndex = 0;
			this.chkWindowsAuth.Text = "Use &Windows authentication";
			this.chkWindowsAuth.CheckedChanged += new System.EventHandler(this.chkWindowsAuth_CheckedChanged);
			// 
			// chkSQLAuth
			// 
			this.chkSQLAuth.Location = new System.Drawing.Point(8, 40);
			this.chkSQLAuth.Name = "chkSQLAuth";
			this.chkSQLAuth.Size = new System.Drawing.Size(280, 20);
			this.chkSQLAuth.TabIndex = 1;
			this.chkSQLAuth.Text = "Use &SQL Server authentication";
			this.chkSQLAuth.CheckedChanged += new System.EventHandler(this.chkSQLAuth_CheckedChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(24, 69);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 16);
			this.label3.Text = "&Login name:";
			// 
			// txtLogin
			// 
			this.txtLogin.Location = new System.Drawing.Point(104, 66);
			this.txtLogin.Name = "txtLogin";
			this.txtLogin.Size = new System.Drawing.Size(184, 20);
			this.txtLogin.TabIndex = 2;
			this.txtLogin.TextChanged += new System.EventHandler(this.cboDatabase_TextChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(24, 95);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 16);
			this.label4.Text = "&Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(104, 92);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(184, 20);
			this.txtPassword.TabIndex = 3;
			// 
			// lblDatabase
			// 
			this.lblDatabase.Location = new System.Drawing.Point(16, 235);
			this.lblDatabase.Name = "lblDatabase";
			this.lblDatabase.Size = new System.Drawing.Size(80, 16);
			this.lblDatabase.Text = "&Database:";
			// 
			// cboDatabase
			// 
			this.cboDatabase.Location = new System.Drawing.Point(112, 232);
			this.cboDatabase.Name = "cboDatabase";
			this.cboDatabase.Size = new System.Drawing.Size(184, 21);
			this.cboDatabase.TabIndex = 2;
			this.cboDatabase.DropDown += new System.EventHandler(this.cboDatabase_DropDown);
			this.cboDatabase.TextChanged += new System.EventHandler(this.cboDatabase_TextChanged);
			this.cboDatabase.SelectedIndexChanged += new System.EventHandler(this.cboDatabase_SelectedIndexChanged);
			// 
			// cmdOK
			// 
			this.cmdOK.Location = new System.Drawing.Point(156, 264);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.TabIndex = 3;
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(237, 264);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.TabIndex = 4;
			this.cmdCancel.Text = "Cancel";
			// 
			// EditConnection
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(320, 296);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.lblDatabase);
			this.Controls.Add(this.cboDatabase);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "EditConnection";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Connect to SQL Server";
			this.Load += new System.EventHandler(this.EditConnection_Load);
			this.Activated += new System.EventHandler(this.EditConnection_Activated);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
