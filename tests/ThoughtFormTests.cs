using System;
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
					Call( next, "OnClick", EventArgs.Empty );
					shown[ i ] = Get<TextBox>( form, "thoughtBox" ).Text;
				}
				string[] thoughts = Thoughts();
				Assert.All( shown, text => Assert.Contains( text, thoughts ) );
				Assert.True( shown.Distinct().Count() > 1 );
			}
		}

		[Fact]
		public void ExitButtonDisposesTheForm()
		{
			ThoughtForm form = new ThoughtForm();
			Call( Get<PictureBox>( form, "exitButton" ), "OnClick", EventArgs.Empty );
			Assert.True( form.IsDisposed );
		}

		[Fact]
		public void RunAtStartupTogglesTheRunValue()
		{
			using( RegistryKey run = Registry.CurrentUser.CreateSubKey( RunKey ) )
			using( ThoughtForm form = new ThoughtForm() )
			{
				run.DeleteValue( "PensieroDelGiorno", false );
				ContextMenu menu = Get<ContextMenu>( form, "contextMenu" );
				MenuItem item = Get<MenuItem>( form, "runAtStartupMenuItem" );

				Call( menu, "OnPopup", EventArgs.Empty );
				Assert.False( item.Checked );
				item.PerformClick();
				Assert.Equal( Application.ExecutablePath, run.GetValue( "PensieroDelGiorno" ) );

				Call( menu, "OnPopup", EventArgs.Empty );
				Assert.True( item.Checked );
				item.PerformClick();
				Assert.Null( run.GetValue( "PensieroDelGiorno" ) );
			}
		}

		[Fact]
		public void RunValueNamingAMissingFileIsNotTicked()
		{
			using( RegistryKey run = Registry.CurrentUser.CreateSubKey( RunKey ) )
			using( ThoughtForm form = new ThoughtForm() )
			{
				MenuItem item = Get<MenuItem>( form, "runAtStartupMenuItem" );
				item.Checked = true;
				run.SetValue( "PensieroDelGiorno", ThoughtsFile + ".mancante" );
				try
				{
					Call( Get<ContextMenu>( form, "contextMenu" ), "OnPopup", EventArgs.Empty );
					Assert.False( item.Checked );
				}
				finally
				{
					run.DeleteValue( "PensieroDelGiorno", false );
				}
			}
		}

		[Fact]
		public void MissingThoughtsFileWarnsAndShowsNothing()
		{
			string warning = null;
			Timer closer = new Timer { Interval = 50 };
			closer.Tick += delegate
			{
				foreach( Form box in Application.OpenForms.Cast<Form>().Where( f => f.Text == "Si è verificato un errore:" ).ToArray() )
				{
					warning = box.Text;
					box.Close();
				}
			};
			File.Move( ThoughtsFile, ThoughtsFile + ".bak" );
			try
			{
				closer.Start();
				using( ThoughtForm form = new ThoughtForm() )
					Assert.Equal( "", Get<TextBox>( form, "thoughtBox" ).Text );
				Assert.NotNull( warning );
			}
			finally
			{
				closer.Dispose();
				File.Move( ThoughtsFile + ".bak", ThoughtsFile );
			}
		}

		[Fact]
		public void AboutMenuItemOpensTheAboutBoxThatChiudiCloses()
		{
			using( ThoughtForm form = new ThoughtForm() )
			{
				AboutForm shown = null;
				bool closedByChiudi = true;
				Timer presser = new Timer { Interval = 50 };
				presser.Tick += delegate
				{
					AboutForm about = Application.OpenForms.OfType<AboutForm>().FirstOrDefault( f => f.Visible );
					if( about == null )
						return;
					if( shown == null )
					{
						shown = about;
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
				Get<MenuItem>( form, "aboutMenuItem" ).PerformClick();
				presser.Dispose();

				Assert.NotNull( shown );
				Assert.NotNull( Get<PictureBox>( shown, "logoPicture" ).Image );
				Assert.True( closedByChiudi );
				shown.Dispose();
			}
		}

		[Fact]
		public void AssemblyCarriesItsLabel()
		{
			LabelAttribute label = (LabelAttribute) Attribute.GetCustomAttribute( typeof( ThoughtForm ).Assembly, typeof( LabelAttribute ) );
			Assert.Equal( "Pensiero del giorno", label.GetLabel() );
		}
	}
}
