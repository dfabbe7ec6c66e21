/*
 * Opens a small window with two buttons that open the backup or restore form modally. Any
 * exception from those forms goes to Globals.PublishError instead of leaving the click handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
 
namespace MSDEAssist
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button cmdBackup;
		private System.Windows.Forms.Button cmdRestore;
		private System.ComponentModel.Container components = null;
 
		public Form1()
		{
			InitializeComponent();
		}
 
 
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
 
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
           this.cmdBackup = new System.Windows.Forms.Button();
            this.cmdRestore = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cmdBackup
            // 
            this.cmdBackup.Location = new System.Drawing.Point(5, 5);
            this.cmdBackup.Name = "cmdBackup";
            this.cmdBackup.TabIndex = 0;
            this.cmdBackup.Text = "&Backup";
            this.cmdBackup.Click += new System.EventHandler(this.cmdBackup_Click);
            // 
            // cmdRestore
            // 
            this.cmdRestore.Location = new System.Drawing.Point(95, 5);
            this.cmdRestore.Name = "cmdRestore";
            this.cmdRestore.TabIndex = 1;
            this.cmdRestore.Text = "&Restore";
            this.cmdRestore.Click += new System.EventHandler(this.cmdRestore_Click);
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(174, 31);
            this.Controls.Add(this.cmdRestore);
            this.Controls.Add(this.cmdBackup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Backup And Restore Wizard";
            this.ResumeLayout(false);

		}
		#endregion
 
		/// <summary>
		/// Windows Forms and COM components need a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}
 
		private void cmdBackup_Click(object sender, System.EventArgs e)
		{
			try
			{
                // ShowDialog inside PerformBackup blocks here until the backup form is closed.
                frmBackup.PerformBackup();
			}
			catch(Exception exThrown)
			{
				Globals.PublishError(exThrown);
			}		
            
		}
 
		private void cmdRestore_Click(object sender, System.EventArgs e)
		{
            try
            {					
                frmRestore.PerformRestore();
            }
            catch (Exception exThrown)
            {
                Globals.PublishError(exThrown);
            }	
		}
	}
}
