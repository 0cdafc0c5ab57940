/*
 * Checks the settings screen, opened from the menu at (310, 680). Its music switch at (205, 316)
 * pauses the song, and the off setting comes back after a restart on the same data folder. Its
 * help button opens HelpScreen, whose pages turn by swipe and by the button at (440, 670); the
 * last page leads to a new menu. A second finger released over the switch does not toggle it while
 * the first finger still holds it.
 */
using System.Reflection;
using MelraRel.Android.GameFramework;
using MelraRel.PopStar;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace RoundyPop.Tests
{
    public class SettingsHelpTests
    {
        [Fact]
        public void MusicSwitchedOffInTheSettingsStopsTheSongAndIsKeptAcrossARestart()
        {
            string data;
            using (var run = new GameRun())
            {
                run.WaitFor<MenuScreen>();
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                run.Tap(310, 680);
                run.WaitFor<SettingScreen>(30);
                run.Frames(30);
                run.Tap(205, 316);
                Assert.False(PopStarGame.Current.variableBank.IsPlayMusic);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                // The activity is paused before the run ends, and the next run starts on the same
                // folder. The off setting must therefore come back from what was stored there.
                run.Activity.PerformPause();
                data = run.DataFolder;
            }
            using (var run = new GameRun(data))
            {
                run.WaitFor<MenuScreen>();
                Assert.False(AudioManager.Current.IsPlayMusic);
                Assert.NotEqual(MediaState.Playing, MediaPlayer.State);
            }
        }

        [Fact]
        public void HelpFromTheSettingsTurnsToItsLastPageWhoseMenuButtonReturnsToTheMenu()
        {
            using (var run = new GameRun())
            {
                MenuScreen menu = run.WaitFor<MenuScreen>();
                run.Tap(310, 680);
                run.WaitFor<SettingScreen>(30);
                run.Frames(30);
                run.Tap(298, 486);
                HelpScreen help = run.WaitFor<HelpScreen>(10);
                FieldInfo page = typeof(HelpScreen).GetField("showIndex", BindingFlags.NonPublic | BindingFlags.Instance);
                // showIndex is read through reflection. Three 60 px steps to the left raise it to
                // 2, and the same steps to the right bring it back to 1.
                run.Drag(400, 400, new Vector2(-60, 0), new Vector2(-60, 0), new Vector2(-60, 0));
                Assert.Equal(2, page.GetValue(help));
                run.Drag(100, 400, new Vector2(60, 0), new Vector2(60, 0), new Vector2(60, 0));
                Assert.Equal(1, page.GetValue(help));
                // Three taps on the next button stay on HelpScreen. The fourth, from the last
                // page, leaves it.
                for (int next = 1; next < 4; next++)
                {
                    run.Tap(440, 670);
                }
                Assert.IsType<HelpScreen>(run.Top);
                run.Tap(440, 670);
                // The menu reached here is a new object and the only screen left, so the earlier
                // menu is gone.
                Assert.NotSame(menu, run.WaitFor<MenuScreen>(10));
                Assert.Equal(1, run.Game.Screens.Count);
            }
        }

        [Fact]
        public void ASecondFingerLiftedOverTheMusicButtonLeavesItToTheFingerHoldingIt()
        {
            using (var run = new GameRun())
            {
                run.WaitFor<MenuScreen>();
                run.Tap(310, 680);
                run.WaitFor<SettingScreen>(30);
                run.Frames(30);
                // The last argument is the finger id. Finger 1 holds the switch while finger 2
                // presses elsewhere and lifts over the switch. Only finger 1's release turns the
                // music off.
                run.Touch(TouchLocationState.Pressed, 205, 316, 1);
                run.Frames(2);
                run.Touch(TouchLocationState.Pressed, 20, 780, 2);
                run.Frames(2);
                run.Touch(TouchLocationState.Released, 205, 316, 2);
                run.Frames(2);
                Assert.True(PopStarGame.Current.variableBank.IsPlayMusic);
                run.Touch(TouchLocationState.Released, 205, 316, 1);
                run.Frames(2);
                Assert.False(PopStarGame.Current.variableBank.IsPlayMusic);
            }
        }
    }
}
