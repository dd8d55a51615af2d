/*
 * Drives the about box through its private timer handlers by reflection, stopping or stepping the
 * timers by hand so that each tick's effect on the author label or the window position is checked
 * in turn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dialogs;
using Xunit;
using static Pensiero_del_Giorno.Tests.Private;

namespace Pensiero_del_Giorno.Tests
{
	public class AboutFormTests
	{
		[Fact]
		public void AuthorTextScrollsOneRemovedCharacterATick()
		{
			using( AboutForm about = new AboutForm() )
			{
				about.Show();
				// Stopping the timer leaves the test's calls as the only ticks.
				Get<Timer>( about, "scrollTimer" ).Stop();
				string text = Get<string>( about, "scrollText" );
				Label author = Get<Label>( about, "authorLabel" );
				for( int tick = 0; tick <= text.Length; tick++ )
				{
					Call( about, "ScrollTimer_Tick", null, EventArgs.Empty );
					Assert.Equal( text.Remove( tick % ( text.Length - 1 ), 1 ), author.Text );
				}
			}
		}

		[Fact]
		public void MouseDownShakesTheBoxSixtyTimesFaster()
		{
			using( AboutForm about = new AboutForm() )
			{
				about.Show();
				Timer shake = Get<Timer>( about, "shakeTimer" );
				Call( about, "OnMouseDown", new MouseEventArgs( MouseButtons.Left, 1, 5, 5, 0 ) );
				Assert.Equal( 200, shake.Interval );
				Rectangle area = Screen.PrimaryScreen.WorkingArea;
				for( int tick = 1; tick <= 60; tick++ )
				{
					Assert.True( shake.Enabled );
					Call( about, "ShakeTimer_Tick", shake, EventArgs.Empty );
					Assert.InRange( about.Location.X, 0, area.Width - 441 );
					Assert.InRange( about.Location.Y, 0, area.Height - 118 );
					// The interval starts at 200, drops by 10 per tick and stops at 20: tick 3
					// gives 170, tick 18 and later give 20.
					Assert.Equal( Math.Max( 200 - 10 * tick, 20 ), shake.Interval );
				}
				Assert.False( shake.Enabled );
			}
		}
	}
}
