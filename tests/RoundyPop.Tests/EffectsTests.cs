/*
 * Checks effects and network-facing behaviour of the running game. It covers a pop of 24 pieces
 * giving the OhMyGod effect and the share screen, the upload settings read at launch, a board
 * posted as a form to Config.URL, and a game center radio message turning the banner on.
 * Reflection sets the private board, a local HttpListener catches the upload, and the
 * GameCenterServer stub sends the message. Config fields are static and outlive a GameRun, so a
 * test that changes them sets them back.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using MelraRel.Android.GameFramework;
using MelraRel.PopStar;
using Services;
using Xunit;

namespace RoundyPop.Tests
{
    public class EffectsTests
    {
        /// <summary>From the menu through Play to the first level's board, settled and playable.</summary>
        private static GamePlayScreen PlayFirstLevel(GameRun run)
        {
            run.WaitFor<MenuScreen>();
            // Marks the help as already seen, so Play leads straight to the board, unlike
            // GameRun.PlayToBoard, which closes the help with back.
            StateManager.Shared.Set<bool>("HelpScreenShown", true);
            run.Frames(60);
            run.Tap(240, 540);
            GamePlayScreen play = run.WaitFor<GamePlayScreen>(300);
            // The state alone is not enough: the play screen must also be the focus screen.
            run.Until(() => PopStarGame.Current.variableBank.state == GameState.Playing && run.Top == play);
            run.Frames(30);
            return play;
        }

        [Fact]
        public void PoppingAGroupOf24PlaysOhMyGodAndPopsTheShareScreen()
        {
            using (var run = new GameRun())
            {
                GamePlayScreen play = PlayFirstLevel(run);
                // the first 24 cells, snaking along the rows from the top left, become one colour
                Array board = (Array)typeof(GamePlayScreen).GetField("jewels_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(play);
                FieldInfo name = board.GetType().GetElementType().GetField("jewName");
                for (int k = 0; k < 24; k++)
                {
                    // The cells snake along the rows: row 0 runs left to right and row 1 right to
                    // left (k = 13 gives row 1, col 9 - 3 = 6). Each cell then touches the one
                    // before it, and k 0 to 23 fill rows 0 and 1 and row 2 cols 0 to 3 as one
                    // group.
                    int row = k / 10, col = row % 2 == 0 ? k % 10 : 9 - k % 10;
                    name.SetValue(board.GetValue(row, col), "yellow");
                }
                PopStarGame.Current.variableBank.achi_pass_stage_1 = true;

                // Cell (0, 0): x 24, y 137 + 24 = 161. The first tap selects the group and the
                // second pops it.
                run.Tap(24, 161);
                run.Tap(24, 161);

                Assert.Equal(EffectType.OhMyGod, PopStarGame.Current.variableBank.effectType);
                run.WaitFor<PublicShareScreen>(300);
            }
        }

        [Fact]
        public void AtLaunchTheBundledUploadSettingsAreRead()
        {
            using (var run = new GameRun())
            {
                // The settings arrive some frames after launch, so the test waits up to 300 frames
                // before reading BigWin.
                run.Until(() => run.Game.uParam != null, 300);
                Assert.Equal(100, run.Game.uParam.BigWin);
            }
        }

        [Fact]
        public void AFinishedBoardIsPostedAsAFormToTheUploadAddress()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            // Port 0 makes the system pick a free port. The socket is stopped so that HttpListener
            // can take the same port.
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Config.URL is static, so it is kept here and restored in the finally for later tests
            // in the process.
            string url = Config.URL;
            using (var listener = new HttpListener())
            using (var run = new GameRun())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                Config.URL = "http://127.0.0.1:" + port + "/gamesolutions/upload";
                try
                {
                    GamePlayScreen play = PlayFirstLevel(run);
                    run.Until(() => run.Game.uParam != null);
                    // Listening starts before uploadData, so the request is caught whenever it is
                    // sent.
                    var received = listener.GetContextAsync();

                    play.uploadData();

                    Assert.True(received.Wait(10000), "no upload arrived");
                    HttpListenerContext context = received.Result;
                    string form = new StreamReader(context.Request.InputStream).ReadToEnd();
                    // Closing the response lets the game's request complete.
                    context.Response.Close();
                    Assert.Equal("POST", context.Request.HttpMethod);
                    Assert.Equal("/gamesolutions/upload", context.Request.Url.AbsolutePath);
                    // %3B is an encoded ';', so tags is "0;0;0;0". The data is 100 letters, one
                    // for each cell in the five colours, and the solution is empty.
                    Assert.Matches("^appId=YOUR_APP_ID&tags=0%3B0%3B0%3B0&data=[ybpgr]{100}&solution=$", form);
                }
                finally
                {
                    Config.URL = url;
                }
            }
        }

        [Fact]
        public void ARadioMessageFromTheGameCenterTurnsTheBannerOn()
        {
            using (var run = new GameRun())
            {
                run.WaitFor<MenuScreen>();
                // Cleared first, so the assertion after Send proves the message set it.
                Config.isRadio = false;

                // No frame runs between Send and the assertions, so the handler must update Config
                // while Send is still running.
                GameCenterServer.Send("Radio", "Anna won 1000 coins");

                Assert.True(Config.isRadio);
                Assert.Equal("Anna won 1000 coins", Config.radioAwardName);
                // radioTime falling below 30 as frames run shows the banner is counting down.
                run.Until(() => Config.radioTime < 30, 30);
                // Both values are set back, since the next run in the process shares them.
                Config.isRadio = false;
                Config.radioTime = 30;
            }
        }
    }
}
