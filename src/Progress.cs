/*
 * Shows a progress window that follows one run of a DMOHelper operation through its ProcessBegin,
 * PercentComplete, ProcessError and ProcessEnd events. DisplayProgress creates the window modeless
 * and subscribes it to the helper, which must happen before the operation starts or early events
 * are missed. When the run ends, the window drops its subscriptions and reopens itself modally
 * with OK enabled. An error earlier in the run keeps its text in place of the completion message.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SQLDMO;
namespace MSDEAssist
{
	public partial class Progress : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ProgressBar ProgressBar;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Label Message;
		private System.Windows.Forms.Label Caption;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set by an error in the run and never cleared, so the end handler leaves the error text
		/// on screen.
		/// </summary>
		private bool errorsOccurred = false;
 
		public Progress()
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
 
		/// <summary>
		/// Under Mono, ShowDialog disables every open form, this one too when it was shown before and
		/// is only hidden, as OnProcessEnd does. Enabling it again once it shows keeps OK usable.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			if (Visible)
				Enabled = true;
			base.OnVisibleChanged(e);
		}

		private void SetEvents(DMOHelper helper)
		{
			helper.ProcessBegin	+= new MSDEAssist.DMOHelper.ProgressEventHandler(this.OnProcessBegin);
			helper.ProcessEnd	+= new MSDEAssist.DMOHelper.ProgressEventHandler(this.OnProcessEnd);
			helper.ProcessError	+= new MSDEAssist.DMOHelper.ProgressEventHandler(this.OnProcessError);
			helper.PercentComplete += new MSDEAssist.DMOHelper.ProgressEventHandler(this.OnProgress);
		}
 
		private void OnProcessBegin(object sender,DMOHelper.ProgressEventArgs e)
		{
			Message.Refresh();
			ProgressBar.Value	= 0;
		}
		private void OnProcessEnd(object sender,DMOHelper.ProgressEventArgs e)
		{
			// The window follows only the run it was opened for, so a later run on the same helper
			// leaves it closed.
			DMOHelper helper = (DMOHelper)sender;
			// Removing a newly built delegate works because delegates compare equal by target and
			// method.
			helper.ProcessBegin	-= new MSDEAssist.DMOHelper.ProgressEventHandler(this.OnProcessBegin);
			helper.ProcessEnd	-= new MSDEAssist.DMOHelper.ProgressEventHandler(this.OnProcessEnd);
			helper.ProcessError	-= new MSDEAssist.DMOHelper.ProgressEventHandler(this.OnProcessError);
			helper.PercentComplete -= new MSDEAssist.DMOHelper.ProgressEventHandler(this.OnProgress);
			if(!errorsOccurred)
			{
				Message.Text	= "The operation is complete";
				Message.Refresh();
			}
			Win32Beep.PlayMessageBeep();
			cmdOK.Enabled = true;
			Hide();
			// ShowDialog throws on a form that is already visible, so the window is hidden first.
			// The modal call then blocks this handler until the user closes the window.
			ShowDialog();
		}
 
		private void OnProcessError(object sender,DMOHelper.ProgressEventArgs e)
		{
			errorsOccurred	= true;
			string msg	= "The following error occurred : \r\n\r\n" + e.Message;
			ProgressBar.Value	= 0;
			Message.Text = msg;
			Message.Refresh();
		}
		private void OnProgress(object sender,DMOHelper.ProgressEventArgs e)
		{
			// The value must lie between the bar's Minimum and Maximum, or the setter throws.
			ProgressBar.Value	= e.PercentComplete;
		}
 
		internal static void DisplayProgress(string Title,string Message,DMOHelper helper)
		{
			Progress p		= new Progress();
			
			p.Message.Text	= Message;
			p.Caption.Text	= Title;
			p.SetEvents(helper);
			p.Show();
			p.Refresh();
		}
	}
}
