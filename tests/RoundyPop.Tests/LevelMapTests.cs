/*
 * Drives the level map (StepScreen), which opens from the board's level button at (80, 46). One
 * test opens the map over a paused game and goes back, then clears a near-empty level 49 to reach
 * the map's move to 50. The other test drags and flings the map's private button layer. Its
 * vertical position must stay between its ends: 0 at the top, and negative values further down.
 */
using System;
using System.Reflection;
using MelraRel.Android.GameFramework.UI;
using MelraRel.PopStar;
using Microsoft.Xna.Framework;
using Xunit;

namespace RoundyPop.Tests
{
    public class LevelMapTests
    {
        [Fact]
        public void TheLevelButtonOpensTheMapOverThePausedBoardAndPassingLevel49PlaysTheCageOnTheWayTo50()
        {
            using (var run = new GameRun())
            {
                GamePlayScreen board = run.PlayToBoard();
                run.Bank.level = 49;
                run.Bank.score = 300000;
                run.Bank.achi_left_1 = run.Bank.achi_pass_in_one_minute = run.Bank.achi_pass_in_half_minute = true;
                // Only the bottom row holds roundies: r, r, b. The first tap on (9,0) selects the
                // two reds and the second pops them, which leaves the lone blue.
                GamePlayScreen gps = run.SetBoard(board,
                    "..........", "..........", "..........", "..........", "..........",
                    "..........", "..........", "..........", "..........", "rrb.......");
                run.Tap(80, 46);
                run.WaitFor<StepScreen>(30);
                Assert.Equal(GameState.Pause, run.Bank.state);
                run.Frames(60);
                run.Back();
                // Back returns the very same GamePlayScreen object and resumes play, so the map
                // was opened on top of the board.
                Assert.Same(gps, run.WaitFor<GamePlayScreen>(30));
                Assert.Equal(GameState.Playing, run.Bank.state);

                run.TapCell(9, 0);
                run.TapCell(9, 0);
                run.WaitFor<StepScreen>(600);
                // At the map the level already reads 50 while the state is ShowAnime.
                // NewLevelLayerScreen comes after it.
                Assert.Equal(new object[] { GameState.ShowAnime, 50 }, new object[] { run.Bank.state, run.Bank.level });
                run.Until(() => run.Top.Name == "NewLevelLayerScreen", 900);
                Assert.Equal(50, run.Bank.level);
            }
        }

        [Fact]
        public void TheMapScrollsByDragAndFlingWithinItsEnds()
        {
            using (var run = new GameRun())
            {
                run.PlayToBoard();
                run.Tap(80, 46);
                StepScreen screen = run.WaitFor<StepScreen>(30);
                run.Frames(60);
                // The layer is read through reflection from the private field buttonLayer. Its Y
                // right after opening is taken as the bottom end.
                Layer map = (Layer)typeof(StepScreen).GetField("buttonLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
                float bottom = map.Position.Y;

                // flung up at its bottom end, the map stays there: the next drag moves it from there
                run.Drag(240, 400, new Vector2(0, -20));
                run.Drag(240, 400, new Vector2(0, 5));
                Assert.Equal(bottom + 5, map.Position.Y);

                // dragged slowly to 65 px below its top end, then flung down: it stops at the top, never past it
                for (float rest = -65 - map.Position.Y; rest > 0; rest -= 600)
                {
                    run.Drag(240, 50, new Vector2(0, Math.Min(rest, 600) - 5), new Vector2(0, 5));
                }
                Assert.Equal(-65, map.Position.Y);
                run.Drag(240, 50, new Vector2(0, 25));
                // Every one of the next 30 frames is checked, so overshooting the top even for a
                // moment fails the test.
                for (int i = 0; i < 30; i++)
                {
                    Assert.True(map.Position.Y <= 0, "past the top: " + map.Position.Y);
                    run.Frames(1);
                }
                Assert.Equal(0, map.Position.Y);
            }
        }
    }
}
