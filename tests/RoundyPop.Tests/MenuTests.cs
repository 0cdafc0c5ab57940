/*
 * Checks the back key from the menu. Back opens the quit screen, and a second back returns to the
 * same menu object. Tapping Exit at (240, 550) raises the game's Exiting event instead.
 */
using MelraRel.PopStar;
using Xunit;

namespace RoundyPop.Tests
{
    public class MenuTests
    {
        [Fact]
        public void TheSplashLeadsToTheMenuAndBackPopsTheQuitScreenAndBack()
        {
            using (var run = new GameRun())
            {
                MenuScreen menu = run.WaitFor<MenuScreen>();
                run.Frames(60);
                run.Back();
                run.WaitFor<QuitConfirmScreen>(30);
                run.Back();
                Assert.Same(menu, run.WaitFor<MenuScreen>(60));
            }
        }

        [Fact]
        public void ExitOnTheQuitScreenEndsTheGame()
        {
            using (var run = new GameRun())
            {
                bool exiting = false;
                // The handler is attached before the quit screen opens, so the event cannot be
                // missed.
                run.Game.Exiting += (sender, e) => exiting = true;
                run.WaitFor<MenuScreen>();
                run.Back();
                run.WaitFor<QuitConfirmScreen>(30);
                run.Tap(240, 550);
                Assert.True(exiting);
            }
        }
    }
}
