/*
 * Shows one random line from a text file beside the executable, with "next" and "exit" picture
 * buttons under it. The constructor builds the controls, loads the title bitmap, reads the lines
 * and shows the first pick, in that order, because each step uses what the one before it set up.
 * Two painted bars are drawn at 35% opacity through a shared color matrix. A 130 ms timer rocks
 * the title image sideways. The context menu reflects and toggles a value under the current user's
 * Run registry key and opens the about dialog.
 */
using System.Windows.Forms;
using System.Drawing;
using System;

using Microsoft.Win32;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Reflection;

/// <summary>
/// Labels the assembly through the attribute declared below; GetLabel returns the stored string
/// unchanged.
/// </summary>
[ assembly: ThoughtOfTheDay.Label( "Pensiero del giorno" ) ]

namespace ThoughtOfTheDay
{
	[ AttributeUsage( AttributeTargets.Assembly ) ] 
	public sealed class LabelAttribute : System.Attribute
	{
		private string label;
		public LabelAttribute( string value )
		{
			label = value;
		}
		public string GetLabel()
		{
			return label;
		}
	}

	public class ThoughtForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ImageList titleImages;
		private System.Windows.Forms.PictureBox nextButton;
		private System.Windows.Forms.PictureBox exitButton;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer animationTimer;
		private System.Windows.Forms.TextBox thoughtBox;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem aboutMenuItem;
		private System.Windows.Forms.MenuItem separatorMenuItem;
		private System.Windows.Forms.MenuItem runAtStartupMenuItem;
		private System.Drawing.Bitmap barBitmap;
		/// <summary>
		/// Starts with 500 slots; LoadThoughts doubles it when full and fills slots 0 to thoughtCount - 1.
		/// </summary>
		private string [] thoughts = new string[500];
		private int thoughtCount;
		private int currentIndex = 0;
		/// <summary>
		/// Filled by SetupColorMatrix and shared by every bar drawing, so all bars get the same
		/// opacity.
		/// </summary>
		private System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
		private System.Drawing.Bitmap titleBitmap;
		private bool movingRight = true;
		private int titleOffset = 0;
		/// <summary>
		/// Shared by both picture buttons; it holds whichever button image was hidden by the latest
		/// MouseDown.
		/// </summary>
		private System.Drawing.Bitmap pressedImage;

		public ThoughtForm()
		{
			InitializeComponent();
			InitializeTitle();
			LoadThoughts();
			ShowRandomThought();
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing )
				if( components != null)
					components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ThoughtForm));
			thoughtBox = new System.Windows.Forms.TextBox();
			titleImages = new System.Windows.Forms.ImageList(components);
			nextButton = new System.Windows.Forms.PictureBox();
			exitButton = new System.Windows.Forms.PictureBox();
			animationTimer = new System.Windows.Forms.Timer(components);
			contextMenu = new System.Windows.Forms.ContextMenu();
			aboutMenuItem = new System.Windows.Forms.MenuItem();
			runAtStartupMenuItem = new System.Windows.Forms.MenuItem();
			separatorMenuItem = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// TextBox
			// 
			thoughtBox.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
			thoughtBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			thoughtBox.ForeColor = System.Drawing.Color.Yellow;
			thoughtBox.Location = new System.Drawing.Point(24, 40);
			thoughtBox.Multiline = true;
			thoughtBox.Name = "textBox";
			thoughtBox.ReadOnly = true;
			thoughtBox.Size = new System.Drawing.Size(560, 56);
			thoughtBox.TabIndex = 0;
			thoughtBox.Text = "";
			// 
			// Titoli
			// 
			titleImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			titleImages.ImageSize = new System.Drawing.Size(256, 27);
			titleImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("titoli.ImageStream")));
			titleImages.TransparentColor = System.Drawing.Color.Black;
			// 
			// prossimo
			// 
			nextButton.BackColor = System.Drawing.Color.Transparent;
			nextButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("prossimo.BackgroundImage")));
			nextButton.Image = ((System.Drawing.Image)(resources.GetObject("prossimo.Image")));
			nextButton.Location = new System.Drawing.Point(24, 110);
			nextButton.Name = "prossimo";
			nextButton.Size = new System.Drawing.Size(265, 29);
			nextButton.TabIndex = 3;
			nextButton.TabStop = false;
			nextButton.Click += new System.EventHandler(NextButton_Click);
			nextButton.MouseUp += new System.Windows.Forms.MouseEventHandler(NextButton_MouseUp);
			nextButton.MouseDown += new System.Windows.Forms.MouseEventHandler(NextButton_MouseDown);
			// 
			// esci
			// 
			exitButton.BackColor = System.Drawing.Color.Transparent;
			exitButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("esci.BackgroundImage")));
			exitButton.Image = ((System.Drawing.Image)(resources.GetObject("esci.Image")));
			exitButton.Location = new System.Drawing.Point(536, 112);
			exitButton.Name = "esci";
			exitButton.Size = new System.Drawing.Size(63, 22);
			exitButton.TabIndex = 4;
			exitButton.TabStop = false;
			exitButton.Click += new System.EventHandler(ExitButton_Click);
			exitButton.MouseUp += new System.Windows.Forms.MouseEventHandler(ExitButton_MouseUp);
			exitButton.MouseDown += new System.Windows.Forms.MouseEventHandler(ExitButton_MouseDown);
			// 
			// timer1
			// 
			animationTimer.Enabled = true;
			animationTimer.Interval = 130;
			animationTimer.Tick += new System.EventHandler(AnimationTimer_Tick);
			// 
			// contextMenu1
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				  this.runAtStartupMenuItem,
																				  this.separatorMenuItem,
																				  this.aboutMenuItem});
			this.contextMenu.Popup += new System.EventHandler(ContextMenu_Popup);
			// 
			// menuItem3
			// 
			this.aboutMenuItem.Index = 2;
			this.aboutMenuItem.Text = "&About...";
			this.aboutMenuItem.Click += new System.EventHandler(AboutMenuItem_Click);
			// 
			// runatstartup
			// 
			this.runAtStartupMenuItem.Index = 0;
			this.runAtStartupMenuItem.Text = "&Esegui all\'avvio di Windows";
			this.runAtStartupMenuItem.Click += new System.EventHandler(RunAtStartupMenuItem_Click);
			// 
			// menuItem2
			// 
			this.separatorMenuItem.Index = 1;
			this.separatorMenuItem.Text = "-";
			// 
			// Form1
			// 
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			ClientSize = new System.Drawing.Size(610, 146);
			this.ContextMenu = contextMenu;
			Controls.Add(this.exitButton);
			Controls.Add(this.nextButton);
			Controls.Add(this.thoughtBox);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "Form1";
			Text = "Pensiero del giorno  -  V 0.9  -  marco@mail.example";
			Load += new System.EventHandler(ThoughtForm_Load);
			Paint += new PaintEventHandler(ThoughtForm_Paint);
			this.ResumeLayout(false);

		}

		private void InitializeTitle()
		{
			titleBitmap = new Bitmap( Assembly.GetExecutingAssembly().GetManifestResourceStream( "Pensiero_del_Giorno.titolo.png" ) );
			titleBitmap.MakeTransparent( Color.Black );
			// Double buffering, with all painting done in WM_PAINT, makes each repaint triggered
			// by the animation timer draw off-screen first.
			this.SetStyle( ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.UserPaint , true );
		}

		[STAThread]
		static void Main() 
		{
			Application.Run( new ThoughtForm() );
		}

		private void LoadThoughts()
		{
			// inizio caricamento frasi
			string FullPath = Application.ExecutablePath; 
			try
			{
				// The file name is joined to the executable's folder, so the program finds the
				// file wherever it is installed.
				using( FileStream FS = new FileStream( Path.GetDirectoryName( FullPath ) + "\\frasi.txt" , FileMode.Open , FileAccess.Read ) )
				{
					using( StreamReader SR = new StreamReader( FS , Encoding.UTF7 ) )
					{
						// The first line is read here and then replaced in the loop before being
						// stored, so the file's first line is never shown.
						string LetturaStr = SR.ReadLine();
						int i = 0;
						while ( LetturaStr != null )
						{
							LetturaStr = SR.ReadLine();
							if ( LetturaStr != null )
							{
								// Doubles the array when it is full: slot 500 triggers a resize to
								// 1000 and slot 1000 a resize to 2000.
								if ( i == thoughts.Length )
									Array.Resize( ref thoughts , i * 2 );
								thoughts[ i ] = LetturaStr;
								i++;
							}
						}
						thoughtCount = i;
					}
				}
			}
			catch( System.Exception errore )
			{
				// After a read error thoughtCount stays at 0, and the form still opens.
				MessageBox.Show( errore.Message , "Si è verificato un errore:",
					MessageBoxButtons.OK , MessageBoxIcon.Warning );
			}
			// fine caricamento frasi
		}

		private void ShowRandomThought()
		{
			Random generatore = new Random();
			// The left operand is read before the assignment, so it compares the previous index
			// with the new draw. On a repeat, a second draw is shown directly and currentIndex
			// keeps the first draw.
			if( currentIndex != ( currentIndex = generatore.Next( thoughtCount ) ) )
				thoughtBox.Text = thoughts[ currentIndex ];
			else 
				thoughtBox.Text = thoughts[ generatore.Next( thoughtCount ) ];
			// Puts focus on the next button.
			nextButton.Select();
		}

		private void ThoughtForm_Load(object sender, System.EventArgs e)
		{
			barBitmap = new Bitmap( Assembly.GetExecutingAssembly().GetManifestResourceStream( "Pensiero_del_Giorno.barranera.png" ) );
			// Red becomes the transparent key for the bar, whereas black is the key for the title
			// and the button images.
			barBitmap.MakeTransparent( Color.Red);
			SetupColorMatrix();

			// Each image is reassigned after MakeTransparent so the control uses the changed
			// bitmap.
			Bitmap image = (Bitmap)nextButton.Image;
			image.MakeTransparent( Color.Black );			
			nextButton.Image = image;

			image = (Bitmap)exitButton.Image;
			image.MakeTransparent( Color.Black );			
			exitButton.Image = image;

			image = (Bitmap)nextButton.BackgroundImage;
			image.MakeTransparent( Color.Black );
			nextButton.BackgroundImage = image;

			image = (Bitmap)exitButton.BackgroundImage;
			image.MakeTransparent( Color.Black );
			exitButton.BackgroundImage = image;
		}

		private void SetupColorMatrix()
		{
			//# bitmaps Transparency
			float[][] matrix = {		new float[] {1f,0,0,0,0},   // red
									new float[] {0,1f,0,0,0},   // green
									new float[] {0,0,1f,0,0},   // blue
									new float[] {0,0,0,0.35f,0},   // alpha
									new float[] {0,0,0,0,1f},};  // use 0.35f for a cool filtered look
			// The 0.35 on the alpha diagonal scales every pixel's alpha, so a fully opaque bar
			// pixel (255) is drawn at about 89.
			imageAttributes.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(matrix), System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
		}

		private void ExitButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Clearing Image while the button is held leaves only the background image visible,
			// which gives a pressed look; MouseUp puts the image back.
			pressedImage = (Bitmap) exitButton.Image;
			exitButton.Image = null;
		}

		private void ExitButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			exitButton.Image = pressedImage;
		}

		private void NextButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pressedImage = (Bitmap) nextButton.Image;
			nextButton.Image = null;
		}

		private void NextButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			nextButton.Image = pressedImage;
		}

		private void ExitButton_Click(object sender, System.EventArgs e)
		{
			// Disposing the form passed to Application.Run ends the message loop and so the
			// program.
			Dispose();
		}

		private void NextButton_Click(object sender, System.EventArgs e)
		{
			ShowRandomThought();
		}

		private void ThoughtForm_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.DrawImage( barBitmap, new Rectangle( 16, 107, 299, 32 ),  0, 0, 299, 32, GraphicsUnit.Pixel, imageAttributes );
			// Starting at x 520, this 299-pixel bar runs past the 610-pixel client width and is
			// clipped.
			e.Graphics.DrawImage( barBitmap, new Rectangle( 520, 107, 299, 32 ), 0, 0, 299, 32, GraphicsUnit.Pixel, imageAttributes );
		}

		protected override void OnPaint (System.Windows.Forms.PaintEventArgs e)
		{
			// base.OnPaint raises Paint, so the two lower bars are drawn first and the top bar and
			// title go over them.
			base.OnPaint( e );
			e.Graphics.DrawImage( barBitmap, new Rectangle( 160 , 4, 299, 32 ), 0, 0, 299, 32, GraphicsUnit.Pixel, imageAttributes );
			e.Graphics.DrawImageUnscaled( titleBitmap, new Rectangle( 160 + titleOffset , 7 , 287 , 27 ) );
		}

		private void AnimationTimer_Tick( object sender, EventArgs e)
		{
			// Moves the title right until titleOffset reaches 12 and then left until it is back at
			// 1. After the first pass from 0, it swings between 1 and 12 pixels at one pixel per
			// 130 ms tick.
			if ( titleOffset <= 11 && movingRight )
			{
				movingRight = true;
				titleOffset ++;
			}
			else
			{
				titleOffset --;				
				movingRight = false;
			}
			if ( titleOffset == 1 && movingRight == false )
				movingRight = true;
			// Repaints the whole form so OnPaint redraws the title at its new offset.
			Invalidate();
		}

		private void AboutMenuItem_Click(object sender , System.EventArgs e)
		{
			// Shown modally; the using block disposes the dialog and its timers once it closes.
			using( global::Dialogs.AboutForm f = new global::Dialogs.AboutForm() )
				f.ShowDialog();
		}

		private void ContextMenu_Popup(object sender , System.EventArgs e)
		{
			RegistryKey key = Registry.CurrentUser.OpenSubKey( "Software\\Microsoft\\Windows\\CurrentVersion\\Run" ,false );
			string path = (string) key.GetValue( "PensieroDelGiorno" );
			key.Close();
			// The item is ticked only when a value is stored and the file it names still exists.
			if ( path == null || !File.Exists( path ) )
			{
				this.runAtStartupMenuItem.Checked = false;
				return;
			}
			this.runAtStartupMenuItem.Checked = true;
		}

		private void RunAtStartupMenuItem_Click(object sender , System.EventArgs e)
		{
			string FullPath = Application.ExecutablePath; 
			try
			{
				using( RegistryKey key = Registry.CurrentUser.OpenSubKey( "Software\\Microsoft\\Windows\\CurrentVersion\\Run" , true ) )
				{
					// Relies on Popup having just set Checked. A ticked item removes the value,
					// and an unticked one stores this executable's path.
					if ( this.runAtStartupMenuItem.Checked == true )
						key.DeleteValue( "PensieroDelGiorno" );
					else
						key.SetValue( "PensieroDelGiorno" , FullPath );
				}
			}
			catch
			{
				MessageBox.Show( "Impossibile scrivere le informazioni necessarie nel registro di sistema.    \n" +
					"Controllare di disporre del permesso di scrittura.",
					"Impossibile salvare le impostazioni:" ,
					MessageBoxButtons.OK , MessageBoxIcon.Warning );
			}
		}
	}
}
