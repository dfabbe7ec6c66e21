/*
 * A modal dialog for building or editing a SQL Server connection string. The static Edit and
 * CreateNew overloads load any existing string into the controls through ParseConnection, show the
 * form, and return the rebuilt ConnectionString on OK or an empty string otherwise. Connections to
 * the server go through the DMOHelper field, both to check credentials and to fill the database
 * list on demand. The handlers keep the OK button in step with IsValid whenever the authentication
 * mode or database text changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MSDEAssist
{
	/// <summary>
	/// General SQL Server connection dialog
	/// </summary>
	public partial class EditConnection : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.RadioButton chkWindowsAuth;
		private System.Windows.Forms.RadioButton chkSQLAuth;
		private System.Windows.Forms.TextBox txtLogin;
		private System.Windows.Forms.TextBox txtPassword;
		internal System.Windows.Forms.ComboBox cboDatabase;
		private System.Windows.Forms.Label lblDatabase;
		private System.Windows.Forms.TextBox txtServer;
		private DMOHelper dmo;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set on the first Activated event so that initial focus is placed only once.
		/// </summary>
		private bool isFormActive = false;

		public EditConnection()
		{
			InitializeComponent();
			dmo = new DMOHelper();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The form is disposed when the using block ends, so ConnectionString is read before
		/// leaving it.
		/// </summary>
		public static string Edit(string connection, string Caption, bool AllowDbEdit)
		{
			using (EditConnection frm = new EditConnection())
			{
				frm.ParseConnection(connection);
				frm.Caption = Caption;
				frm.AllowDbEdit = AllowDbEdit;
				DialogResult result = frm.ShowDialog();
				if (result == DialogResult.OK)
					return frm.ConnectionString;
				return "";
			}
		}

		public static string Edit(string connection, string Caption)
		{return Edit(connection,Caption,false);}

		public static string Edit(string connection)
		{return Edit(connection,"Connect to SQL Server");}

		public static string CreateNew(string Caption)
		{return Edit("",Caption);}

		public static string CreateNew()
		{return Edit("","Connect to SQL Server");}

		/// <summary>
		/// Returns false instead of throwing, so callers can try quietly (ParseConnection) or with
		/// a message box (OK button and database drop-down).
		/// </summary>
		private bool Connect(bool ShowErrors)
		{
			try
			{
				if (chkSQLAuth.Checked)
					dmo.Connect(txtServer.Text, txtLogin.Text, txtPassword.Text);
				else
					dmo.Connect(txtServer.Text, null, null);
				return true;
			}
			catch (Exception ex) 
			{
				if (ShowErrors) MessageBox.Show(ex.Message,"Cannot connect to server");
				return false;
			}
		}

		/// <summary>
		/// Resets every control to defaults first, so an empty input gives server "(local)", SQL
		/// authentication and no database.
		/// </summary>
		internal void ParseConnection(string connection)
		{
			string database = "";
			txtServer.Text = "(local)";
			txtLogin.Text = "";
			txtPassword.Text = "";
			cboDatabase.Items.Clear();
			cboDatabase.Text = "";
			chkSQLAuth.Checked = true;
			if (connection == "")
				return;
			// Keys are lower-cased but not trimmed, so "Server=db1" matches while "Server =db1" is
			// ignored, and so are pairs without "=".
			string[] arrConnection = connection.Split(new Char[]{';'});
			foreach (string attribute in arrConnection)
			{
				int idx = attribute.IndexOf('=');

				if (idx == -1)
				{
					continue;
				}

				string name = attribute.Substring(0, idx).ToLower();
				string attrValue =  attribute.Substring(idx + 1);
				switch (name)
				{
					case "server":
					case "data source":		
						txtServer.Text = attrValue;
						break;
					// For example, "Integrated Security=SSPI" or "yes" switches to Windows
					// authentication, while "False", "no" or an empty value leaves SQL
					// authentication checked.
					case "integrated security":
						// Any non-empty value but false or no selects Windows authentication.
						if (attrValue != "" && attrValue.ToLower() != "false" && attrValue.ToLower() != "no")
							chkWindowsAuth.Checked = true;
						break;
					case "initial catalog":
					case "database":
						database = attrValue;
						// Each database key adds an item, but index 0 stays selected, so the first
						// one is shown.
						cboDatabase.Items.Add(attrValue);
						cboDatabase.SelectedIndex = 0;
						break;
					case "uid":
					case "user id":
						txtLogin.Text = attrValue; 
						break;
					case "password":
					case "pwd":
						txtPassword.Text = attrValue; 
						break;
				}
			}

			// The parsed database is kept only if a silent connection with the parsed credentials
			// succeeds; otherwise the list and text are cleared.
			if (database != "")
				if (! Connect(false))
				{
					cboDatabase.Items.Clear();
					cboDatabase.Text = "";
				}
		}

		public bool UseWindowsAuthentication
		{
			get { return chkWindowsAuth.Checked; }
			set { chkWindowsAuth.Checked = value;}
		}

		public bool UseSQLServerAuthentication
		{
			get { return chkSQLAuth.Checked; }
			set { chkSQLAuth.Checked = value;}
		}

		public string Server
		{
			get { return txtServer.Text; }
			set { txtServer.Text = value;}
		}

		public string UserID
		{
			get { return txtLogin.Text; }
			set { txtLogin.Text = value;}
		}

		public string Password
		{
			get { return txtPassword.Text; }
			set { txtPassword.Text = value;}
		}

		/// <summary>
		/// Falls back to the selected item when the text is empty, which can happen when the style
		/// is DropDownList.
		/// </summary>
		public string Database
		{
			get 
			{ 
				string result = cboDatabase.Text;
				if (result == "")
					result = (string)cboDatabase.Items[cboDatabase.SelectedIndex];
				return result; 
			}
			// Replaces the whole list with the single given name and selects it.
			set {
				cboDatabase.Items.Clear();
				cboDatabase.Items.Add(value);
				cboDatabase.SelectedIndex = 0;
			}
		}

		public string Caption
		{
			get { return this.Text; }
			set { this.Text = value;}
		}

		public bool AllowSetDb
		{
			get { return cboDatabase.Visible; }
			set {cboDatabase.Visible = value; lblDatabase.Visible = value;}
		}

		/// <summary>
		/// DropDown lets the user type any name, while DropDownList limits the choice to listed
		/// items.
		/// </summary>
		public bool AllowDbEdit
		{
			get { return (cboDatabase.DropDownStyle == ComboBoxStyle.DropDown); }
			set { if (value)
					  cboDatabase.DropDownStyle = ComboBoxStyle.DropDown;
				else
					cboDatabase.DropDownStyle = ComboBoxStyle.DropDownList;}
		}


		/// <summary>
		/// For example, server "(local)", login "sa", password "x" and no database give "Persist
		/// Security Info=False;Data Source=(local);User ID=sa;Password=x;".
		/// </summary>
		internal string ConnectionString
		{
			get 
			{ 
				string connection = "";
				connection = connection + "Persist Security Info=False;";
				connection = connection + "Data Source=" + txtServer.Text + ";";
				if (chkSQLAuth.Checked)
				{
					connection = connection + "User ID=" + txtLogin.Text + ";";
					connection = connection + "Password=" + txtPassword.Text + ";";
				}
				else
					connection = connection + "Integrated Security=SSPI;";
				if (cboDatabase.Text != "")
					connection = connection + "Initial Catalog=" + cboDatabase.Text + ";";
				return connection; 
			}
		}

		/// <summary>
		/// The server is always required, the login only under SQL authentication, and the database
		/// only while the database box is visible.
		/// </summary>
		private bool IsValid
		{
			get { 
				if (txtServer.Text == "")
					return false;
				else if (chkSQLAuth.Checked && txtLogin.Text == "")
					return false;
				else if (AllowSetDb && cboDatabase.Text == "")
					return false;
				else
					return true;
			}
		}

		#region Event handlers
		private void EditConnection_Load(object sender, System.EventArgs e)
		{
						
		}

		/// <summary>
		/// Changing the authentication mode drops the cached database list, since it may depend on
		/// the old credentials.
		/// </summary>
		private void chkSQLAuth_CheckedChanged(object sender, System.EventArgs e)
		{
			cboDatabase.Items.Clear();
			cboDatabase.Text = "";
			txtLogin.Enabled = chkSQLAuth.Checked;
			txtPassword.Enabled = chkSQLAuth.Checked;
			// Switching to SQL authentication starts with empty login and password.
			if (chkSQLAuth.Checked)
			{
				txtLogin.Text = "";
				txtPassword.Text = "";
			}
			cmdOK.Enabled = IsValid;
		}

		private void chkWindowsAuth_CheckedChanged(object sender, System.EventArgs e)
		{
			cboDatabase.Items.Clear();
			cboDatabase.Text = "";
			txtLogin.Enabled = chkSQLAuth.Checked;
			txtPassword.Enabled = chkSQLAuth.Checked;
			if (chkSQLAuth.Checked)
			{
				txtLogin.Text = "";
				txtPassword.Text = "";
			}
			cmdOK.Enabled = IsValid;
		}

		private void cboDatabase_DropDown(object sender, System.EventArgs e)
		{
			// More than one item means a list already fetched from the server, so it is reused;
			// zero or one item (such as a parsed database) triggers a fresh fetch.
			if (cboDatabase.Items.Count > 1)
				return;
			cboDatabase.Items.Clear();
			try
			{
				this.Cursor = Cursors.WaitCursor;
				if (Connect(true))
				{
					// The returned database names are cast to an object array before being added
					// to the list.
					object[] dbNames = (object[])dmo.Databases;
					cboDatabase.Items.AddRange(dbNames);
				}
			}
			catch (Exception ex) 
			{
				MessageBox.Show(ex.Message,"Cannot load database list");
			}
			finally 
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void cboDatabase_TextChanged(object sender, System.EventArgs e)
		{
			cmdOK.Enabled = IsValid;
		}

		private void cboDatabase_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			cmdOK.Enabled = IsValid;
		}

		private void EditConnection_Activated(object sender, System.EventArgs e)
		{
			if (isFormActive)
				return;
			isFormActive = true;
			// Focuses the server box, or the login box when the server box is disabled.
			if (txtServer.Enabled)
				txtServer.Focus();
			else
				txtLogin.Focus();
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			// The dialog stays open when the connection attempt fails, after the error has been
			// shown.
			if (Connect(true))
			{
				DialogResult = DialogResult.OK;
				this.Close();
			}
		}
		#endregion
	}
}
