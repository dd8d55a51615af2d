/*
 * Exercises the main thought window by reaching its private fields and handlers through Private.
 * It covers loading frasi.txt beside the test binaries, the title animation, the next and exit
 * buttons, the Run-key menu tick, the about box and the assembly label. Tests that need other file
 * contents move the real file aside and restore it afterwards. Timers on the test thread close
 * modal boxes that would otherwise block it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dialogs;
using Microsoft.Win32;
using ThoughtOfTheDay;
using Xunit;
using static Pensiero_del_Giorno.Tests.Private;

namespace Pensiero_del_Giorno.Tests
{
	public class ThoughtFormTests
	{
		private const string RunKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
		private static readonly string ThoughtsFile = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "frasi.txt" );

		private static string[] Thoughts()
		{
			// The first line is a title, so only later lines count as thoughts; UTF-7 matches what
			// StartWithThoughtsFile writes.
			return File.ReadAllLines( ThoughtsFile, Encoding.UTF7 ).Skip( 1 ).ToArray();
		}

		[Fact]
		public void StartShowsAThoughtAfterTheTitleLine()
		{
			using( ThoughtForm form = new ThoughtForm() )
				Assert.Contains( Get<TextBox>( form, "thoughtBox" ).Text, Thoughts() );
		}

		[Fact]
		public void TitleSwingsBetweenOneAndTwelvePixels()
		{
			using( ThoughtForm form = new ThoughtForm() )
			{
				Assert.True( Get<Timer>( form, "animationTimer" ).Enabled );
				int[] offsets = new int[ 34 ];
				for( int tick = 0; tick < offsets.Length; tick++ )
				{
					Call( form, "AnimationTimer_Tick", null, EventArgs.Empty );
					offsets[ tick ] = Get<int>( form, "titleOffset" );
				}
				// Expected sequence: 1 up to 12, back down 11 to 1, then 2 up to 12, giving 12 +
				// 11 + 11 = 34 ticks.
				int[] expected = Enumerable.Range( 1, 12 ).Concat( Enumerable.Range( 1, 11 ).Reverse() ).Concat( Enumerable.Range( 2, 11 ) ).ToArray();
				Assert.Equal( expected, offsets );
			}
		}

		[Fact]
		public void NextButtonShowsOtherThoughts()
		{
			using( ThoughtForm form = new ThoughtForm() )
			{
				PictureBox next = Get<PictureBox>( form, "nextButton" );
				string[] shown = new string[ 20 ];
				for( int i = 0; i < shown.Length; i++ )
				{
					// Raising the picture box's protected OnClick stands in for a user click.
					Call( next, "OnClick", EventArgs.Empty );
					shown[ i ] = Get<TextBox>( form, "thoughtBox" ).Text;
				}
				string[] thoughts = Thoughts();
				Assert.All( shown, text => Assert.Contains( text, thoughts ) );
				// More than one distinct text over 20 clicks shows the button changes the thought.
				Assert.True( shown.Distinct().Count() > 1 );
			}
		}

		[Fact]
		public void ExitButtonDisposesTheForm()
		{
			ThoughtForm form = new ThoughtForm();
			Call( Get<PictureBox>( form, "exitButton" ), "OnClick", EventArgs.Empty );
			// No using here, since the exit click itself must dispose the form.
			Assert.True( form.IsDisposed );
		}

		// Opens the Run key afresh: Mono drops a key's cached values for every holder when the
		// program closes its own handle.
		private static object RunValue()
		{
			using( RegistryKey run = Registry.CurrentUser.CreateSubKey( RunKey ) )
				return run.GetValue( "PensieroDelGiorno" );
		}

		[Fact]
		public void RunAtStartupTogglesTheRunValue()
		{
			// Deleting without throwing on a missing value gives a known unticked start.
			using( RegistryKey run = Registry.CurrentUser.CreateSubKey( RunKey ) )
				run.DeleteValue( "PensieroDelGiorno", false );
			using( ThoughtForm form = new ThoughtForm() )
			{
				ContextMenu menu = Get<ContextMenu>( form, "contextMenu" );
				MenuItem item = Get<MenuItem>( form, "runAtStartupMenuItem" );

				// Each check follows a raised Popup, which must bring the tick in line with the
				// current Run value.
				Call( menu, "OnPopup", EventArgs.Empty );
				Assert.False( item.Checked );
				item.PerformClick();
				Assert.Equal( Application.ExecutablePath, RunValue() );

				Call( menu, "OnPopup", EventArgs.Empty );
				Assert.True( item.Checked );
				item.PerformClick();
				Assert.Null( RunValue() );
			}
		}

		[Fact]
		public void RunValueNamingAMissingFileIsNotTicked()
		{
			using( RegistryKey run = Registry.CurrentUser.CreateSubKey( RunKey ) )
			using( ThoughtForm form = new ThoughtForm() )
			{
				MenuItem item = Get<MenuItem>( form, "runAtStartupMenuItem" );
				// Pre-ticking means the test passes only if Popup clears the tick for a path that
				// does not exist.
				item.Checked = true;
				run.SetValue( "PensieroDelGiorno", ThoughtsFile + ".mancante" );
				try
				{
					Call( Get<ContextMenu>( form, "contextMenu" ), "OnPopup", EventArgs.Empty );
					Assert.False( item.Checked );
				}
				finally
				{
					// Removing the value even on failure keeps it out of later tests and the
					// user's logins.
					run.DeleteValue( "PensieroDelGiorno", false );
				}
			}
		}

		// Starts the form with frasi.txt holding the given lines (null: no file), closing any warning
		// box; returns the warning's title, or null if none was shown.
		private static string StartWithThoughtsFile( string[] lines, Action<ThoughtForm> check )
		{
			string warning = null;
			// Ticks still arrive while a modal box is up, because that box pumps this thread's
			// messages.
			Timer closer = new Timer { Interval = 50 };
			closer.Tick += delegate
			{
				foreach( Form box in Application.OpenForms.Cast<Form>().Where( f => f.Text == "Si è verificato un errore:" ).ToArray() )
				{
					warning = box.Text;
					box.Close();
				}
			};
			// With lines null, no frasi.txt exists while the form starts.
			File.Move( ThoughtsFile, ThoughtsFile + ".bak" );
			try
			{
				if( lines != null )
					File.WriteAllLines( ThoughtsFile, lines, Encoding.UTF7 );
				closer.Start();
				using( ThoughtForm form = new ThoughtForm() )
					check( form );
				return warning;
			}
			finally
			{
				closer.Dispose();
				// The delete comes first because File.Move fails if the destination exists;
				// deleting a missing file does not throw.
				File.Delete( ThoughtsFile );
				File.Move( ThoughtsFile + ".bak", ThoughtsFile );
			}
		}

		[Fact]
		public void MissingThoughtsFileWarnsAndShowsNothing()
		{
			Assert.NotNull( StartWithThoughtsFile( null, form => Assert.Equal( "", Get<TextBox>( form, "thoughtBox" ).Text ) ) );
		}

		[Fact]
		public void StartLoadsMoreThanFiveHundredThoughts()
		{
			string[] thoughts = Enumerable.Range( 1, 600 ).Select( n => "Pensiero numero " + n ).ToArray();
			string warning = StartWithThoughtsFile( new[] { "Titolo" }.Concat( thoughts ).ToArray(), form =>
			{
				Assert.Contains( Get<TextBox>( form, "thoughtBox" ).Text, thoughts );
				Assert.Equal( 600, Get<int>( form, "thoughtCount" ) );
			} );
			Assert.Null( warning );
		}

		[Fact]
		public void AboutMenuItemOpensTheAboutBoxThatChiudiCloses()
		{
			using( ThoughtForm form = new ThoughtForm() )
			{
				AboutForm shown = null;
				Image logo = null;
				bool closedByChiudi = true;
				// The first tick clicks Chiudi; any later tick that still finds a visible about
				// box records failure.
				Timer presser = new Timer { Interval = 50 };
				presser.Tick += delegate
				{
					AboutForm about = Application.OpenForms.OfType<AboutForm>().FirstOrDefault( f => f.Visible );
					if( about == null )
						return;
					if( shown == null )
					{
						shown = about;
						logo = Get<PictureBox>( about, "logoPicture" ).Image;
						Get<Button>( about, "closeButton" ).PerformClick();
					}
					else
					{
						// Chiudi left it open: end ShowDialog so that the test fails instead of hanging.
						closedByChiudi = false;
						about.Dispose();
					}
				};
				presser.Start();
				// PerformClick returns only once the dialog ends, so presser must already be
				// running.
				Get<MenuItem>( form, "aboutMenuItem" ).PerformClick();
				presser.Dispose();

				Assert.NotNull( shown );
				Assert.NotNull( logo );
				Assert.True( closedByChiudi );
			}
		}

		[Fact]
		public void AssemblyCarriesItsLabel()
		{
			// A missing attribute makes the cast give null, so GetLabel throws and the test fails.
			LabelAttribute label = (LabelAttribute) Attribute.GetCustomAttribute( typeof( ThoughtForm ).Assembly, typeof( LabelAttribute ) );
			Assert.Equal( "Pensiero del giorno", label.GetLabel() );
		}
	}
}
