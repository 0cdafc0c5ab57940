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
    }
}
