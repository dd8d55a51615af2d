/*
 * Shows a borderless 440×117 about box with two links that open web pages, a close button, and two
 * timer effects. The scroll timer starts ticking when the form is constructed. Each tick rewrites
 * the author label from the text captured on Load, with one character cut out at a moving
 * position. A mouse press on the logo, the label, the background panel or the form starts the
 * shake timer, which jumps the form to random screen positions sixty times, each jump coming
 * sooner than the last. Both timers belong to the components container, so disposing the form
 * disposes them too.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
namespace Dialogs
{
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.LinkLabel bugReportLink;
		private System.Windows.Forms.PictureBox logoPicture;
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.LinkLabel webSiteLink;
		private System.Windows.Forms.Timer scrollTimer;
		private System.Windows.Forms.Label authorLabel;
		/// <summary>
		/// Copy of the label's text, taken in AboutForm_Load; every scroll tick builds the shown
		/// text from this copy, never from the label's current text.
		/// </summary>
		private string scrollText;
		/// <summary>
		/// Position of the character left out on the next tick, kept from 0 to scrollText.Length -
		/// 2 by the wrap in ScrollTimer_Tick.
		/// </summary>
		private int scrollIndex = 0;
		private System.Windows.Forms.Panel panel;
		private System.Random random = new System.Random();
		private System.Windows.Forms.Timer shakeTimer;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Ticks left in the current shake; each press resets it to 60, so pressing during a shake
		/// starts a full run again.
		/// </summary>
		private int shakeCount = 0;

		public AboutForm () 
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposing components also disposes both timers, because they were created with that
		/// container.
		/// </summary>
		protected override void Dispose ( bool disposing )
		{
			if( disposing )
				if( components != null )
					components.Dispose();
			base.Dispose ( disposing );
		}

		private void InitializeComponent ()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
			bugReportLink = new System.Windows.Forms.LinkLabel();
			logoPicture = new System.Windows.Forms.PictureBox();
			closeButton = new System.Windows.Forms.Button();
			webSiteLink = new System.Windows.Forms.LinkLabel();
			authorLabel = new System.Windows.Forms.Label();
			// No Interval is set for this timer, so it uses the Timer default of 100 ms; it is
			// enabled further down and so ticks from the start.
			scrollTimer = new System.Windows.Forms.Timer(components);
			panel = new System.Windows.Forms.Panel();
			shakeTimer = new System.Windows.Forms.Timer(components);
			this.SuspendLayout();
			// 
			// linkLabel1
			// 
			this.bugReportLink.ActiveLinkColor = System.Drawing.Color.Maroon;
			this.bugReportLink.BackColor = System.Drawing.Color.Transparent;
			this.bugReportLink.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bugReportLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold);
			this.bugReportLink.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.bugReportLink.LinkArea = new System.Windows.Forms.LinkArea(0, 39);
			this.bugReportLink.LinkColor = System.Drawing.Color.Red;
			this.bugReportLink.Location = new System.Drawing.Point(120, 48);
			this.bugReportLink.Name = "linkLabel1";
			this.bugReportLink.Size = new System.Drawing.Size(320, 24);
			this.bugReportLink.TabIndex = 0;
			this.bugReportLink.TabStop = true;
			this.bugReportLink.Text = "Segnalazione bug, suggerimenti...";
			this.bugReportLink.VisitedLinkColor = System.Drawing.Color.Red;
			this.bugReportLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.BugReportLink_LinkClicked);
			// 
			// pictureBox1
			// 
			this.logoPicture.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.logoPicture.BackColor = System.Drawing.Color.Transparent;
			this.logoPicture.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.logoPicture.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.logoPicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.logoPicture.Location = new System.Drawing.Point(8, 8);
			this.logoPicture.Name = "pictureBox1";
			this.logoPicture.Size = new System.Drawing.Size(86, 104);
			this.logoPicture.TabIndex = 1;
			this.logoPicture.TabStop = false;
			this.logoPicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StartShake);
			// 
			// button1
			// 
			this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.closeButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.closeButton.Location = new System.Drawing.Point(360, 88);
			this.closeButton.Name = "button1";
			this.closeButton.TabIndex = 2;
			this.closeButton.Text = "Chiudi";
			this.closeButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// linkLabel2
			// 
			this.webSiteLink.ActiveLinkColor = System.Drawing.Color.Maroon;
			this.webSiteLink.BackColor = System.Drawing.Color.Transparent;
			this.webSiteLink.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.webSiteLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.webSiteLink.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.webSiteLink.LinkArea = new System.Windows.Forms.LinkArea(0, 8);
			this.webSiteLink.LinkColor = System.Drawing.Color.Salmon;
			this.webSiteLink.Location = new System.Drawing.Point(120, 80);
			this.webSiteLink.Name = "linkLabel2";
			this.webSiteLink.Size = new System.Drawing.Size(88, 24);
			this.webSiteLink.TabIndex = 3;
			this.webSiteLink.TabStop = true;
			this.webSiteLink.Text = "Sito web";
			this.webSiteLink.VisitedLinkColor = System.Drawing.Color.Red;
			this.webSiteLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.WebSiteLink_LinkClicked);
			// 
			// label
			// 
			this.authorLabel.BackColor = System.Drawing.Color.Transparent;
			this.authorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))));
			this.authorLabel.ForeColor = System.Drawing.Color.DarkSlateBlue;
			this.authorLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.authorLabel.Location = new System.Drawing.Point(176, 16);
			this.authorLabel.Name = "label";
			this.authorLabel.Size = new System.Drawing.Size(176, 32);
			this.authorLabel.TabIndex = 4;
			this.authorLabel.Text = "Scritto da Marco        ";
			this.authorLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.authorLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StartShake);
			// 
			// timer1
			// 
			this.scrollTimer.Enabled = true;
			this.scrollTimer.Tick += new System.EventHandler(this.ScrollTimer_Tick);
			// panel1
			// 
			this.panel.BackColor = System.Drawing.Color.Transparent;
			this.panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel.Location = new System.Drawing.Point(0, 0);
			this.panel.Name = "panel1";
			this.panel.Size = new System.Drawing.Size(440, 117);
			this.panel.TabIndex = 5;
			this.panel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StartShake);
			// timer2
			// 
			this.shakeTimer.Tick += new System.EventHandler(this.ShakeTimer_Tick);
			// 
			// info
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			// Kept at 440×117, the size ShakeTimer_Tick subtracts when choosing a random position.
			this.ClientSize = new System.Drawing.Size(440, 117);
			this.Controls.Add(this.authorLabel);
			this.Controls.Add(this.webSiteLink);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.logoPicture);
			this.Controls.Add(this.bugReportLink);
			// Controls added earlier stay in front, so the panel added last and docked to fill
			// lies behind the rest and catches presses on the empty background for StartShake.
			this.Controls.Add(this.panel);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "info";
			this.ShowInTaskbar = false;
			this.Text = "info";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StartShake);
			this.Load += new System.EventHandler(this.AboutForm_Load);
			this.ResumeLayout(false);

		}

		private void BugReportLink_LinkClicked( object sender , System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start( "http://site.example/forum/"  );
		}

		/// <summary>
		/// Only arms the shake: it sets the tick budget and a starting interval of 200 ms, and
		/// ShakeTimer_Tick does the moving and slowing down.
		/// </summary>
		private void StartShake( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			shakeCount = 60;
			shakeTimer.Interval = 200;
			shakeTimer.Enabled = true;
		}

		private void CloseButton_Click( object sender, System.EventArgs e )
		{
			Close();
		}

		/// <summary>
		/// Takes one character out of the saved text at scrollIndex and moves on. For "abcd" the
		/// label shows "bcd", "acd" and "abd", then the index wraps to 0, so the last character is
		/// never removed.
		/// </summary>
		private void ScrollTimer_Tick( object sender, System.EventArgs e )
		{
			this.authorLabel.Text = scrollText.Remove( scrollIndex , 1 );
			scrollIndex ++;
			// Wraps one step before the last index, matching the example above.
			if ( scrollIndex >= scrollText.Length - 1)
			scrollIndex = 0;
		}

		private void WebSiteLink_LinkClicked( object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e )
		{
			Process.Start( "http://site.example/pensiero/index.htm" );
		}

		/// <summary>
		/// Runs after InitializeComponent has set the label text, so the saved copy holds the
		/// designer string with its trailing spaces.
		/// </summary>
		private void AboutForm_Load( object sender, System.EventArgs e  )
		{
			scrollText = this.authorLabel.Text;
		}

		private void ShakeTimer_Tick( object sender, System.EventArgs e )
		{
			Screen screen = Screen.PrimaryScreen;
			// Random.Next(n) returns 0 to n-1, so with a 1024-pixel-wide working area x falls in
			// 0..583 and the 440×117 form stays inside the working area's width and height.
			this.Location = new System.Drawing.Point( random.Next( ( screen.WorkingArea.Width ) - 440) , random.Next( ( screen.WorkingArea.Height ) - 117) );
			shakeCount --;
			// Shortens the interval by 10 ms per tick while it stays above 20 ms: 200, 190 and so
			// on down to 20 after 18 ticks. It then stays at 20 ms for the rest of the 60 ticks.
			if ( this.shakeTimer.Interval - 10 > 10)
				this.shakeTimer.Interval -= 10;
			if ( shakeCount <= 0 )
				this.shakeTimer.Enabled = false;  			
		}
	}
}
