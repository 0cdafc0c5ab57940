using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MelraRel.Android.GameFramework.UI;
using MelraRel.PopStar;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoundyPop.Tests
{
    /// <summary>
    /// The real game, started as the host starts it (BubbleActivity), in a window under Xvfb, stepped frame by frame.
    /// Touches go in through MonoGame's TouchPanel and the back key through its keyboard, so they take the game's own
    /// input path. Each run has its own empty data folder unless it is handed one (a restart).
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public GameRun(string dataFolder = null)
        {
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "roundypop-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Activity = new BubbleActivity();
            Game = Activity.CreateGame();
            Game.RunOneFrame();
        }

        public string DataFolder { get; private set; }

        public BubbleActivity Activity { get; private set; }

        public PopStarGame Game { get; private set; }

        public GameScreen Top
        {
            get { return Game.Screens.FocusScreen; }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>Steps until the condition holds; fails after the given number of frames.</summary>
        public void Until(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return;
                }
                Game.RunOneFrame();
            }
            Assert.True(condition(), "not reached after " + maxFrames + " frames; top screen: " + Top);
        }

        public T WaitFor<T>(int maxFrames = 600) where T : GameScreen
        {
            Until(() => Top is T, maxFrames);
            return (T)Top;
        }

        /// <summary>A finger down and up at a point of the 480x800 screen.</summary>
        public void Tap(float x, float y)
        {
            Touch(TouchLocationState.Pressed, x, y);
            Frames(2);
            Touch(TouchLocationState.Released, x, y);
            Frames(2);
        }

        /// <summary>The phone's back key (Escape here), pressed and let go.</summary>
        public void Back()
        {
            List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            keys.Add(Keys.Escape);
            Frames(1);
            keys.Remove(Keys.Escape);
            Frames(1);
        }

        private void Touch(TouchLocationState state, float x, float y)
        {
            object window = Game.Window;
            object touchState = typeof(GameWindow).GetField("TouchPanelState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
            touchState.GetType().GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Instance, null,
                new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null)
                .Invoke(touchState, new object[] { 1, state, new Vector2(x, y) });
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
