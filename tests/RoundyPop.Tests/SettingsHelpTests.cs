using MelraRel.Android.GameFramework;
using MelraRel.PopStar;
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
                run.WaitFor<HelpScreen>(10);
                for (int page = 1; page < 4; page++)
                {
                    run.Tap(440, 670);
                }
                Assert.IsType<HelpScreen>(run.Top);
                run.Tap(440, 670);
                Assert.NotSame(menu, run.WaitFor<MenuScreen>(10));
                Assert.Equal(1, run.Game.Screens.Count);
            }
        }
    }
}
