/*
 * Opens the step popup that follows play in two flavours, and places the on-screen score items
 * with an optional shake. The game-over flavour stores GameOver in both state fields, and its
 * continue handler opens the game-over screen. The animation flavour clears the step pause, and
 * its handler moves on to the next level. setEffectPos rebuilds the base positions on every call
 * before any shake offset is added.
 */
using System;
using System.Timers;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MelraRel.PopStar
{
	public partial class GamePlayScreen : GameScreen
	{
		public void PopStepGameover ()
		{
			variableBank.state = GameState.GameOver;
            variableBank.lastState = GameState.GameOver;
			StepScreen stepScreen = new StepScreen ();
			stepScreen.handleContinue += gameover_handleContinue;
			base.Popup (stepScreen,
				new NavigationParameter ("isAutoClose", false),
				new NavigationParameter ("isOnPosition", true)
			);
		}

		public void PopStepForAnime ()
		{
			StepScreen stepScreen = new StepScreen ();
			variableBank.isStepPause = false;
			stepScreen.handleContinue += playanime_handleContinue;
			base.Popup (stepScreen, new NavigationParameter ("isAutoClose", false));
		}

		private void playanime_handleContinue (object sender, EventArgs e)
		{
			// The handler detaches itself only when the event carries EventArgs.Empty; any other
			// argument leaves it attached.
			if (e == EventArgs.Empty) {
				(sender as StepScreen).handleContinue -= playanime_handleContinue;
			}
			handleNextLevel (false);
		}

		private void gameover_handleContinue (object sender, EventArgs e)
		{
			if (e == EventArgs.Empty) {
				(sender as StepScreen).handleContinue -= gameover_handleContinue;
			}
			base.Popup (new GameoverScreen (this));
		}

		private void setEffectPos ()
		{
			vLevelNum = new Vector2 (77, 12);
			vTarget = new Vector2 (159, 20);
			vTargetNum = new Vector2 (240, 12);
			vScore = new Vector2 (12, 48);
			vCoins = new Vector2 (63, 658);
			// Only these two effects shake: frames with isLight false add (3,0), and frames with
			// isLight true keep the base positions.
			if (variableBank.effectType == EffectType.Impossible || variableBank.effectType == EffectType.OhMyGod) {
				vShake = new Vector2 (3, 0);
				vLevelNum = (isLight) ? vLevelNum : vLevelNum + vShake;
				vTarget = (isLight) ? vTarget : vTarget + vShake;
				vTargetNum = (isLight) ? vTargetNum : vTargetNum + vShake;
				vScore = (isLight) ? vScore : vScore + vShake;
				vCoins = (isLight) ? vCoins : vCoins + vShake;
				// levelClearPos and surprisePosition are not reset above, so they drift on each
				// call. With isLight false, an x of 100 becomes 103 here and 106 on the next line.
				levelClearPos = (isLight) ? levelClearPos : levelClearPos + vShake;
				variableBank.surprisePosition = (isLight) ? variableBank.surprisePosition - vShake * 2 : variableBank.surprisePosition + vShake * 2;
				ButtonLayer.Position = (isLight) ? Vector2.Zero : vShake;

				vShake = (isLight) ? Vector2.Zero : vShake;
			} else {
				vShake = Vector2.Zero;
			}
		}

		private void logJewels ()
		{
		}
	}
}
