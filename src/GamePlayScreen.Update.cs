/*
 * Advances the gameplay screen by one frame, branching on variableBank.state. Start plays a short
 * intro and then hands over to Playing. Playing drops jewels into gaps left by cleared ones and
 * removes finished jewels from the jewels_ grid. It also shows the target-reached banner and
 * shifts columns, and once no move is left it runs the end-of-round sweep, tornado and bonus
 * before going to the next level or to the save-me offer. Undo and ToSaveMe slide their panels in,
 * hold them and slide them out, while LevelClear only blinks. All timers add up
 * elapsedTime.Milliseconds in shared variableBank fields, and coin sprites and the base screen
 * update after every state.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.XNA.Effects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MelraRel.PopStar
{
	public partial class GamePlayScreen	: GameScreen
	{
		/// <summary>
		/// Runs once per frame. Every timer below adds elapsedTime.Milliseconds, the millisecond
		/// part of the TimeSpan (0–999), which matches the full frame time for any frame shorter
		/// than a second.
		/// </summary>
		public	override void Update (TimeSpan elapsedTime, TimeSpan totalTime)
		{
			// Each case ends with break, so the coin-sprite pass and base.Update after the switch
			// run in every state, GameOver included.
			switch(variableBank.state)
			{
			case GameState.LevelClear:
			{
				// Only at level 0 does LevelClear advance by itself: once more than 1000 ms have
				// built up in holdTime, handleNextLevel(true) is called.
				if(variableBank.level == 0)
				{
					variableBank.holdTime += elapsedTime.Milliseconds;
					if(variableBank.holdTime > 1000)
					{
						handleNextLevel(true);
					}
				}
				
				// Blink timer: with 16 ms frames effectKeepTime passes 300 on the 19th frame (304
				// ms), then resets, so isLight flips about every 19 frames.
				variableBank.effectKeepTime += elapsedTime.Milliseconds;
				if(variableBank.effectKeepTime > 300)
				{
					variableBank.effectKeepTime = 0;
					isLight = !isLight;
				}
				break;
			}
			case GameState.Start:
			{
				// starFrame counts up once per frame during the intro. Frames 22 and 23 each check
				// one achievement and still step forward, and any value past 23 ends the intro.
				// When generateRow is not -2, HandJewelsAndPosition runs instead.
				if(generateRow == -2)//播放星星动画
				{
					if(variableBank.starFrame == 22)
					{
						// The top-10% achievement needs a threshold already set (percent10Level >
						// 0) and a current level above it; the flag stops it from firing twice.
						if(!variableBank.achi_level_top_10 && variableBank.percent10Level > 0 && variableBank.level > variableBank.percent10Level)
						{
							variableBank.achi_level_top_10 = true;
							// achievementType is set just before each Popup, one value per
							// achievement, and the same pattern repeats through this method.
							variableBank.achievementType = 28;
							// The popup covers the 480x800 area, starts at scale 0 with its origin
							// at the centre (240,400), and AEScaleEffect grows it to 1.0 over 0.2
							// s.
							Popup(new AchievementScreen(){
								Scale = 0,
								Origin = new Vector2(240, 400),
								Width = 480, Height = 800,
								Position = new Vector2(240, 400),
							}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
						}
						variableBank.starFrame += 1;
					}
					else if(variableBank.starFrame == 23)
					{
						if (!variableBank.achi_complete_100 && variableBank.state != GameState.Pause && variableBank.gameoverCount >= 100)
						{
							variableBank.achi_complete_100 = true;
							variableBank.achievementType = 25;
							Popup(new AchievementScreen(){
								Scale = 0,
								Origin = new Vector2(240, 400),
								Width = 480, Height = 800,
								Position = new Vector2(240, 400),
							}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
						}
						variableBank.starFrame += 1;
					}
					else if(variableBank.starFrame > 23)
					{
						// tmpCount starts at 100 and loses one for each jewel taken off the grid
						// in Playing, so later tests such as tmpCount < 100 mean at least one
						// jewel has gone.
						variableBank.tmpCount = 100;
						variableBank.state = GameState.Playing;
						if(variableBank.level == 50)
						{
							if (!variableBank.achi_pass_stage_50 && variableBank.state != GameState.Pause)
							{
								variableBank.achi_pass_stage_50 = true;
								variableBank.achievementType = 4;
								Popup(new AchievementScreen(){
									Scale = 0,
									Origin = new Vector2(240, 400),
									Width = 480, Height = 800,
									Position = new Vector2(240, 400),
								}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
							}
						}
						else if(variableBank.level == 100)
						{
							if (!variableBank.achi_pass_stage_100 && variableBank.state != GameState.Pause)
							{
								variableBank.achi_pass_stage_100 = true;
								variableBank.achievementType = 7;
								Popup(new AchievementScreen(){
									Scale = 0,
									Origin = new Vector2(240, 400),
									Width = 480, Height = 800,
									Position = new Vector2(240, 400),
								}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
							}
						}
						// Entering Playing clears IsSaveMeHandled so that a previous save-me
						// result doesn't carry into the new level.
						if(variableBank.IsSaveMeHandled)
						{
							variableBank.IsSaveMeHandled = false;
						}
						// starFrame goes back to 0 because the Playing target-score pulse reads
						// the same counter.
						variableBank.starFrame = 0;
					}
					else
					{
						variableBank.starFrame += 1;
					}
				}
				else
				{
					HandJewelsAndPosition(elapsedTime);
				}
				// In Start every non-null jewel updates each frame, whichever branch ran above.
				foreach(RoundySprite jew in jewels_)
				{
					if(jew != null)
					{
						jew.Update(elapsedTime, totalTime, variableBank);
					}
				}
				break;
			}
			case GameState.Playing:
			{
				// The target-score pulse runs for starFrame 0–63, four 16-frame cycles. Even
				// cycles animate scale3/scale4 and odd cycles animate scale1/scale2. For example,
				// starFrame 37 gives frame 5 and cycle 2, so scale3 = scale4 = 1.0. starFrame 20
				// gives frame 4 and cycle 1, so scale1 = 0.2 and scale2 = 0.8.
				if(isTargetScoreHandle)
				{
					// Once starFrame passes 63 the pulse stops and starFrame stays at 64.
					if(variableBank.starFrame > 63)
					{
						isTargetScoreHandle = false;
					}
					else
					{
						int frame = variableBank.starFrame%16;
						int times = variableBank.starFrame/16;
						// All four scales are zeroed every frame, so only the active pair can be
						// non-zero.
						variableBank.scale1 = variableBank.scale2 = variableBank.scale3 = variableBank.scale4 = 0.0f;
						if(times%2==0)
						{
							switch(frame)
							{
							case 0:
								variableBank.scale3 = 0.4f;
								variableBank.scale4 = 0.2f;
								break;
							case 1:
								variableBank.scale3 = 0.6f;
								variableBank.scale4 = 0.6f;
								break;
							case 2:
								variableBank.scale3 = 0.8f;
								variableBank.scale4 = 0.8f;
								break;
							case 3:
								variableBank.scale3 = 1.0f;
								variableBank.scale4 = 1.2f;
								break;
							case 4:
								variableBank.scale3 = 1.2f;
								variableBank.scale4 = 1.5f;
								break;
							case 5:
								variableBank.scale3 = 1.0f;
								variableBank.scale4 = 1.0f;
								break;
							case 6:
								variableBank.scale3 = 0.8f;
								variableBank.scale4 = 0.5f;
								break;
							case 7:
								variableBank.scale3 = 0.6f;
								variableBank.scale4 = 0.1f;
								break;
							case 8:
								variableBank.scale3 = 0.8f;
								variableBank.scale4 = 0.5f;
								break;
							case 9:
								variableBank.scale3 = 1.0f;
								variableBank.scale4 = 1.0f;
								break;
							case 10:
								variableBank.scale3 = 1.2f;
								variableBank.scale4 = 1.5f;
								break;
							case 11:
								variableBank.scale3 = 1.0f;
								variableBank.scale4 = 1.2f;
								break;
							case 12:
								variableBank.scale3 = 0.8f;
								variableBank.scale4 = 0.8f;
								break;
							case 13:
								variableBank.scale3 = 0.6f;
								variableBank.scale4 = 0.6f;
								break;
							case 14:
								variableBank.scale3 = 0.4f;
								variableBank.scale4 = 0.2f;
								break;
							case 15:
								variableBank.scale3 = 0.2f;
								variableBank.scale4 = 0.0f;
								break;
							}
						}
						else
						{
							switch(frame)
							{
							case 0:
								variableBank.scale1 = 0.8f;
								variableBank.scale2 = 0.6f;
								break;
							case 1:
								variableBank.scale1 = 1.2f;
								variableBank.scale2 = 0.9f;
								break;
							case 2:
								variableBank.scale1 = 1.0f;
								variableBank.scale2 = 1.2f;
								break;
							case 3:
								variableBank.scale1 = 0.8f;
								variableBank.scale2 = 1.0f;
								break;
							case 4:
								variableBank.scale1 = 0.2f;
								variableBank.scale2 = 0.8f;
								break;
							case 5:
								variableBank.scale1 = 0.1f;
								variableBank.scale2 = 0.6f;
								break;
							case 6:
								variableBank.scale1 = 0.3f;
								variableBank.scale2 = 0.2f;
								break;
							case 7:
								variableBank.scale1 = 0.5f;
								variableBank.scale2 = 0.4f;
								break;
							case 8:
								variableBank.scale1 = 0.8f;
								variableBank.scale2 = 0.8f;
								break;
							case 9:
								variableBank.scale1 = 1.2f;
								variableBank.scale2 = 1.0f;
								break;
							case 10:
								variableBank.scale1 = 1.0f;
								variableBank.scale2 = 0.8f;
								break;
							case 11:
								variableBank.scale1 = 0.8f;
								variableBank.scale2 = 0.6f;
								break;
							case 12:
								variableBank.scale1 = 0.6f;
								variableBank.scale2 = 0.4f;
								break;
							case 13:
								variableBank.scale1 = 0.4f;
								variableBank.scale2 = 0.2f;
								break;
							case 14:
								variableBank.scale1 = 0.2f;
								variableBank.scale2 = 0.1f;
								break;
							case 15:
								variableBank.scale1 = 0.0f;
								variableBank.scale2 = 0.0f;
								break;
							}
						}
						variableBank.starFrame += 1;
					}
				}
				// Fall pass, one column at a time. Each jewel that has newly begun falling is
				// marked handled so it is counted once, and every non-null jewel in a lower row
				// index gains one fallingSpace. Example: if rows 5 and 7 clear, the jewel in row 3
				// gains 2 and the one in row 6 gains 1.
				for(int col = 0; col < COLUMN; col++)
				{
					// The list is reused per column, so it must be cleared before each column's
					// scan.
					disappearJewelsListInColumn.Clear();
					for(int row = 0; row < ROW; row++)
					{
						RoundySprite jew = jewels_[row, col];
						if(jew != null && jew.isBeginFalling && !jew.isFallingHandled)
						{
							jew.isFallingHandled = true;
							disappearJewelsListInColumn.Add(jew);
							for(int tmpRow = 0; tmpRow < row; tmpRow++)
							{
								if(jewels_[tmpRow, col] != null)
								{
									jewels_[tmpRow, col].fallingSpace += 1;
								}
							}
						}
					}
					int count = disappearJewelsListInColumn.Count;
					if(count > 0)
					{
						// Rows are scanned in rising order, so the last entry is the
						// highest-numbered cleared row; only jewels in smaller rows can have
						// gained space.
						int index = disappearJewelsListInColumn[count-1].Row - 1;
						for(int tmpRow2 = index; tmpRow2>=0; tmpRow2--)
						{
							RoundySprite jew = jewels_[tmpRow2, col];
							if(jew != null && jew.fallingSpace > 0)
							{
								// A jewel already falling keeps its motion and only extends its
								// endRow and target Y. A resting jewel gets an initial speed of
								// -800 and enters Fall.
								if(jew.state == RoundyState.Fall)
								{
									jew.endRow += jew.fallingSpace;
									jew.resetTargetPositionY();
								}
								else
								{
									jew.endRow += jew.fallingSpace;
									jew.startSpeed = -800;
									jew.ChangeState(RoundyState.Fall);
								}
								// fallingSpace is zeroed once applied so that the same gap is
								// never added twice.
								jew.fallingSpace = 0;
							}
						}
					}
				}
				// result becomes true if any unhandled jewel is still animating, meaning not
				// Normal or still disappearing. Later steps wait until it is false.
				bool result = false;
				for(int col = 0; col < COLUMN; col++)
				{
					for(int row = 0; row < ROW; row++)
					{
						RoundySprite jew = jewels_[row, col];
						if(jew != null)
						{
							if(jew.isFallingHandled)
							{
								// A handled jewel still in its own cell moves to disappearJewels.
								// A handled jewel found elsewhere is dropped only once
								// isReadyToBeClear. Each removal takes one from tmpCount.
								if(row == jew.Row && col == jew.Col)
								{
									disappearJewels.Add(jew);
									jewels_[jew.Row, jew.Col] = null;
									variableBank.tmpCount -= 1;
								}
								else if(jew.isReadyToBeClear)
								{
									jewels_[row, col] = null;
									variableBank.tmpCount -= 1;
								}
							}
							else if (!result && (RoundyState.Normal != jew.state || jew.isDispearing))
							{
								result = true;
							}
						}
					}
				}
				// levelPassTime adds up for the whole level and is read later by the fast-clear
				// achievements.
				variableBank.levelPassTime += elapsedTime.Milliseconds;
				if(variableBank.isTargetCleared)
				{
					// targetClearedTime counts only while below 1500, so it stops at the first
					// value at or above 1500 (1504 with 16 ms frames). Several achievements below
					// need it above 1500.
					if(variableBank.targetClearedTime < 1500)
					{
						variableBank.targetClearedTime += elapsedTime.Milliseconds;
					}
					// The banner starts at scale 8 and drops 1 per frame. After 7 frames the scale
					// reaches 1 and the position is (240+18*7, 400-47*7) = (366,71). From the next
					// frame it is pinned at (370,70).
					if(variableBank.levelClearScale <= 1.0f)
					{
						levelClearPos = new Vector2(370, 70);
						variableBank.levelClearScale = 1.0f;
						variableBank.levelClearFrame = 0;
						// Milestone-level achievements wait for the settled banner, 1500 ms after
						// the target was reached, and for Config.isUpdatedNow to be false. Each
						// one then needs another 1000 ms built up in gameKeepTimeLevelClear.
						if(variableBank.targetClearedTime > 1500 && variableBank.state != GameState.Pause && !Config.isUpdatedNow)
						{
							switch (variableBank.level)
							{
							case 1:
								if (!variableBank.achi_pass_stage_1)
								{
									variableBank.gameKeepTimeLevelClear += elapsedTime.Milliseconds;
									if (variableBank.gameKeepTimeLevelClear > 1000) {
										variableBank.achi_pass_stage_1 = true;
										variableBank.achievementType = 1;
										Popup(new AchievementScreen(){
											Scale = 0,
											Origin = new Vector2(240, 400),
											Width = 480, Height = 800,
											Position = new Vector2(240, 400),
										}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
									}
								}
								break;
							case 10:
								if (!variableBank.achi_pass_stage_10)
								{
									variableBank.gameKeepTimeLevelClear += elapsedTime.Milliseconds;
									if (variableBank.gameKeepTimeLevelClear > 1000) {
										variableBank.achi_pass_stage_10 = true;
										variableBank.achievementType = 2;
										Popup(new AchievementScreen(){
											Scale = 0,
											Origin = new Vector2(240, 400),
											Width = 480, Height = 800,
											Position = new Vector2(240, 400),
										}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
									}
								}
								break;
							case 30:
								if (!variableBank.achi_pass_stage_30)
								{
									variableBank.gameKeepTimeLevelClear += elapsedTime.Milliseconds;
									if (variableBank.gameKeepTimeLevelClear > 1000) {
										variableBank.achi_pass_stage_30 = true;
										variableBank.achievementType = 3;
										Popup(new AchievementScreen(){
											Scale = 0,
											Origin = new Vector2(240, 400),
											Width = 480, Height = 800,
											Position = new Vector2(240, 400),
										}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
									}
								}
								break;
							case 60:
								if (!variableBank.achi_pass_stage_60)
								{
									variableBank.gameKeepTimeLevelClear += elapsedTime.Milliseconds;
									if (variableBank.gameKeepTimeLevelClear > 1000) {
										variableBank.achi_pass_stage_60 = true;
										variableBank.achievementType = 5;
										Popup(new AchievementScreen(){
											Scale = 0,
											Origin = new Vector2(240, 400),
											Width = 480, Height = 800,
											Position = new Vector2(240, 400),
										}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
									}
								}
								break;
							case 80:
								if (!variableBank.achi_pass_stage_80)
								{
									variableBank.gameKeepTimeLevelClear += elapsedTime.Milliseconds;
									if (variableBank.gameKeepTimeLevelClear > 1000) {
										variableBank.achi_pass_stage_80 = true;
										variableBank.achievementType = 6;
										Popup(new AchievementScreen(){
											Scale = 0,
											Origin = new Vector2(240, 400),
											Width = 480, Height = 800,
											Position = new Vector2(240, 400),
										}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
									}
								}
								break;
							}
						}
					}
					else
					{
						variableBank.levelClearFrame += 1;
						variableBank.levelClearScale -= 1.0f;
						levelClearPos = new Vector2(240+18*variableBank.levelClearFrame, 400-47*variableBank.levelClearFrame);
						if(variableBank.IsPlayEffect)
						{
							// Each frame of the shrinking banner can add a particle burst at a
							// random spot from RandomFactory.ARandomB in x 300–380 and y 10–50.
							// The texture suffix alternates between 1 and 2 on the parity of
							// effectFrame.
							ParticleSystem ps = new ParticleSystem(contentManager, 1, el.BulletEffectList[2], "explosions\\star_perfect"+(variableBank.effectFrame%2==0?"1":"2"));
							ps.AddParticles(new Vector2(RandomFactory.ARandomB(300,380),RandomFactory.ARandomB(10,50)));
							Config.psList.Add(ps);
						}
					}
				}
				else if(variableBank.score >= levelScore && variableBank.steps > 0)
				{
					// This branch runs on the first frame the score reaches levelScore with steps
					// left: it plays the sound once and starts the banner at the screen centre at
					// scale 8.
					AudioManager.Current.PlaySoundEffect("get_target");
					variableBank.isTargetCleared = true;
					levelClearPos = new Vector2(240,400);
					variableBank.levelClearFrame = 0;
					variableBank.levelClearScale = 8;
					if(variableBank.IsPlayEffect)
					{
						ParticleSystem ps = new ParticleSystem(contentManager, 1, el.BulletEffectList[2], "explosions\\star_perfect"+(variableBank.effectFrame%2==0?"1":"2"));
						ps.AddParticles(new Vector2(RandomFactory.ARandomB(300,380),RandomFactory.ARandomB(10,50)));
						Config.psList.Add(ps);
					}
				}
				logJewels();
				// Settle and end checks begin only after one or more jewels have been removed, and
				// stop once the end-of-round sweep has been set up.
				if(!variableBank.IsHandledClear && variableBank.tmpCount < 100)
				{
					bool ifChanged = false;
					bool ifMoved = false;
					// Compaction scans each column from row 9 upward. A Normal jewel whose Row
					// differs from its cell moves there if that cell is empty, and Row 10 is
					// skipped. Going bottom-up lets lower jewels leave their cells before the ones
					// above them are checked. Any jewel in Fall sets ifChanged.
					for(int col = 0; col < COLUMN; col++)
					{
						for(int row = 9; row >= 0; row--)
						{
							RoundySprite jew = jewels_[row, col];
							if(jew != null)
							{
								switch(jew.state)
								{
								case RoundyState.Normal:
									if(jew.Row != 10 && row != jew.Row && jewels_[jew.Row, col] == null)
									{
										jewels_[jew.Row, col] = jew;
										jewels_[row, col] = null;
									}
									break;
								case RoundyState.Fall:
									if(!ifChanged)
									{
										ifChanged = true;
									}
									break;
								}
							}
						}
					}
					// Columns shift only when nothing is falling or animating and moveColumnCount
					// is positive. Each jewel whose endCol differs from its column moves to [Row,
					// endCol] if that cell is empty, and starts MoveToLeft if resting. ifMoved is
					// set even when the target cell is occupied.
					if(!ifChanged && !result && variableBank.moveColumnCount > 0)
					{
						for(int col = 0; col < COLUMN; col++)
						{
							for(int row = 9; row >= 0; row--)
							{
								RoundySprite jew = jewels_[row, col];
								if(jew != null && jew.endCol != col)
								{
									if(!ifMoved)
									{
										ifMoved = true;
									}
									if(jewels_[jew.Row, jew.endCol] == null)
									{
										if(jew.state == RoundyState.Normal)
										{
											jew.ChangeState(RoundyState.MoveToLeft);
										}
										jewels_[jew.Row, jew.endCol] = jew;
										jewels_[row, col] = null;
									}
								}
							}
						}
						// moveColumnCount is zeroed after this one pass, so the shift runs once
						// per request.
						variableBank.moveColumnCount = 0;
					}
					else if(!ifChanged && !result && variableBank.moveColumnCount == 0)
					{
						// Undo is re-enabled only when the board is fully at rest and no column
						// shift is pending.
						UndoButton.Enabled = true;
					}
					// If any jewel in findJewelsClick has left Normal, the whole found set is
					// cleared through ClearFindJewels.
					bool dofind = false;
					foreach(RoundySprite jew in findJewelsClick)
					{
						if(jew != null && jew.state != RoundyState.Normal)
						{
							dofind = true;
						}
					}
					if(dofind)
					{
						ClearFindJewels();
					}
					// On a fully settled board, newOver stays true only when jewels remain and
					// FindCanDecJewels returns true; an empty board or a false result starts the
					// end of the round. findJewelsAutoDetect is emptied after every check.
					if(!result && !ifChanged && !ifMoved)
					{
						bool newOver = true;
						if(variableBank.tmpCount == 0)
						{
							newOver = false;
						}
						else
						{
							newOver = FindCanDecJewels();
							findJewelsAutoDetect.Clear();
						}
						if(!newOver)
						{
							if(variableBank.effectType == EffectType.None)
							{
								// Remaining jewels are recounted and deselected, and tmpCount is
								// replaced by the real count. Leftovers call for the tornado; an
								// empty board adds to both clear-all counters.
								int tmpCount = 0;
								foreach(RoundySprite jew in jewels_)
								{
									if(jew != null)
									{
										jew.setIsSelected(false);
										tmpCount++;
									}
								}
								
								variableBank.tmpCount = tmpCount;
								if(variableBank.tmpCount > 0)
								{
									variableBank.isNeddTonado = true;
								}
								else
								{
									variableBank.clearAllTimes += 1;
									variableBank.clearAllTimesAll += 1;
								}
								variableBank.rotateAngle = 0;
								variableBank.effectScale = 0.3f;
								variableBank.effectScale1 = 0;
								variableBank.roundyRemain = variableBank.tmpCount;
								// colorClear is the number of palette colours missing from the
								// board. The palette size is 5 below level 50, 6 below 100 and 7
								// from 100. Example: at level 60 with 2 colours left, 6 - 2 = 4.
								List<string> colorList = new List<string>();
								
								foreach(RoundySprite jew in jewels_)
								{
									if(jew != null && !colorList.Contains(jew.jewName))
									{
										colorList.Add(jew.jewName);
									}
								}
								if(variableBank.level < 50)
								{
									variableBank.colorClear = 5 - colorList.Count;
								}
								else if(variableBank.level < 100){
									variableBank.colorClear = 6 - colorList.Count;
								}
								else
								{
									variableBank.colorClear = 7 - colorList.Count;
								}
								
								
								// Clear-all achievements are chosen by the lifetime count band:
								// 1–499 checks type 13, 500–999 type 14, and 1000 or more type 15.
								// Each band tests only its own flag.
								if(variableBank.tmpCount == 0)
								{
									if(variableBank.clearAllTimesAll >= 1 && variableBank.clearAllTimesAll < 500)
									{
										if (!variableBank.achi_clear_all_1 && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500)
										{
											variableBank.achi_clear_all_1 = true;
											variableBank.achievementType = 13;
											Popup(new AchievementScreen(){
												Scale = 0,
												Origin = new Vector2(240, 400),
												Width = 480, Height = 800,
												Position = new Vector2(240, 400),
											}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
										}
									}
									else if(variableBank.clearAllTimesAll >= 500 && variableBank.clearAllTimesAll < 1000)
									{
										if (!variableBank.achi_clear_all_500 && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500)
										{
											variableBank.achi_clear_all_500 = true;
											variableBank.achievementType = 14;
											Popup(new AchievementScreen(){
												Scale = 0,
												Origin = new Vector2(240, 400),
												Width = 480, Height = 800,
												Position = new Vector2(240, 400),
											}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
										}
									}
									else if(variableBank.clearAllTimesAll >= 1000)
									{
										if (!variableBank.achi_clear_all_1000 && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500)
										{
											variableBank.achi_clear_all_1000 = true;
											variableBank.achievementType = 15;
											Popup(new AchievementScreen(){
												Scale = 0,
												Origin = new Vector2(240, 400),
												Width = 480, Height = 800,
												Position = new Vector2(240, 400),
											}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
										}
									}
								}
								else if(variableBank.tmpCount == 1)
								{
									if (!variableBank.achi_left_1 && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500)
									{
										variableBank.achi_left_1 = true;
										variableBank.achievementType = 21;
										Popup(new AchievementScreen(){
											Scale = 0,
											Origin = new Vector2(240, 400),
											Width = 480, Height = 800,
											Position = new Vector2(240, 400),
										}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
									}
								}
								// The round is now locked: IsHandledClear stops this block from
								// running again, both buttons are turned off, and the effect
								// timers restart for the sweep.
								variableBank.IsHandledClear = true;
								UndoButton.Background = undoOff;
								BompButton.Background = contentManager.Load<Texture2D>("Textures\\GameScreen\\btn_bomb_off");
								BompButton.Enabled = false;
								UndoButton.Enabled = false;
								variableBank.effectKeepTime = 0;
								variableBank.effectKeepTimeNow = 0;
								// The sweep is staggered in column-major order from index 1. The
								// first ten jewels get 200 ms steps and have endCol/endRow pinned
								// to their cell; later ones get 50 ms steps from 2000. Example:
								// index 3 gives 900 and 1600, index 10 gives 2300 and 3000, and
								// index 12 gives 2400 and 3100.
								int index = 1;
								for(int col = 0; col < COLUMN; col++)
								{
									for(int row = 0; row < ROW; row++)
									{
										if(jewels_[row, col] != null)
										{
											if(index < 11)
											{
												jewels_[row, col].setKeepTime(index*200+300, index, (index*200+1000), -1, null);
												jewels_[row, col].endCol = col;
												jewels_[row, col].endRow = row;
												index++;
											}
											else
											{
												jewels_[row, col].setKeepTime(2000+(index-10)*50+300, index, (2000+(index-10)*50+1000), -1, null);
												index++;
											}
										}
									}
								}
							}
						}
					}
				}
				if(variableBank.IsHandledClear)
				{
					// Buttons stay disabled for the rest of the sweep.
					ButtonLayer.Enabled = false;
					if(variableBank.levelPassTime < 30000)
					{
						// Under 30000 ms of levelPassTime the first achievement is checked. The
						// 10000 ms check sits on the else of that condition, so it runs only when
						// the first condition fails, for example once the first achievement is
						// already earned.
						if (!variableBank.achi_pass_in_one_minute && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500)
						{
							if (!Config.isUpdatedNow) {
								variableBank.achi_pass_in_one_minute = true;
								variableBank.achievementType = 22;
								Popup(new AchievementScreen(){
									Scale = 0,
									Origin = new Vector2(240, 400),
									Width = 480, Height = 800,
									Position = new Vector2(240, 400),
								}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
							}
						}
						else if(variableBank.levelPassTime < 10000){
							if (!variableBank.achi_pass_in_half_minute && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500 && !Config.isUpdatedNow)
							{
								variableBank.achi_pass_in_half_minute = true;
								variableBank.achievementType = 23;
								Popup(new AchievementScreen(){
									Scale = 0,
									Origin = new Vector2(240, 400),
									Width = 480, Height = 800,
									Position = new Vector2(240, 400),
								}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
							}
						}
					}
					// Nothing below runs while another effect is active. Jewels update every
					// frame, and the tornado waits until effectKeepTime passes 600 ms, which
					// builds up in the else branch.
					if(variableBank.effectType == EffectType.None)
					{
						index = 0;
						foreach(RoundySprite jew in jewels_)
						{
							if(jew != null)
							{
								jew.Update(elapsedTime, totalTime, variableBank);
							}
							index++;
						}
						if(variableBank.effectKeepTime > 600)
						{
							if(variableBank.isNeddTonado)
							{
								// rotateAngle was reset to 0 when the sweep started, so the
								// looping tornado sound starts on the first tornado frame. The
								// angle then grows by 0.3 each frame.
								if(variableBank.rotateAngle == 0)
								{
									AudioManager.Current.PlaySoundEffect("tonado", true);
									variableBank.tonadoSoundStatus = true;
								}
								variableBank.rotateAngle += 0.3f;
								// Grow phase: effectScale climbs 0.1 per frame from 0.3 and is
								// clamped at 1.5, about 12 frames. From 1.0 upward, effectScale1
								// swings in 0.01 steps between about +0.55 and -0.55.
								if(!variableBank.isTonadoScaled)
								{
									if(variableBank.effectScale >= 1.5f)
									{
										variableBank.effectScale = 1.5f;
										variableBank.isTonadoScaled = true;
									}
									else
									{
										variableBank.effectScale += 0.1f;
									}
									if(variableBank.effectScale >= 1.0f)
									{
										if(variableBank.effectScale1 >= 0)
										{
											variableBank.effectScale1 += 0.01f;
											if(variableBank.effectScale1 >= 0.55f)
											{
												variableBank.effectScale1 = -0.01f;
											}
										}
										else
										{
											variableBank.effectScale1 -= 0.01f;
											if(variableBank.effectScale1 <= -0.55f)
											{
												variableBank.effectScale1 = 0.01f;
											}
										}
									}
									// effectScale2 follows effectScale. Example: effectScale 1.2
									// with no more than 1.5 gives 1.2 - 1.0 ≈ 0.2, and any
									// effectScale below 1.0 gives 0.
									variableBank.effectScale2 = (variableBank.effectScale > 1.5f)?((variableBank.effectScale1>=0.0f)?(1.0f+variableBank.effectScale1):(1.55f+variableBank.effectScale1)):((variableBank.effectScale-1.0f<0.0f)?0:(variableBank.effectScale-1.0f));
								}
								else
								{
									// Shrink phase: on an empty board both scales drop 0.1 per
									// frame to 0, and the sound stops when effectScale reaches 0.
									// With 1–3 jewels left they shrink the same way but the sound
									// keeps playing. With 4 or more the tornado stays at full
									// size.
									if(variableBank.tmpCount == 0)
									{
										if(variableBank.isTonadoScaled)
										{
											if(variableBank.effectScale >= 1.5f)
											{
												variableBank.effectScale = 1.5f;
											}
											if(variableBank.effectScale <= 0.0f)
											{
												variableBank.effectScale = 0.0f;
												AudioManager.Current.StopSoundEffect("tonado");
												variableBank.tonadoSoundStatus = false;
											}
											else
											{
												variableBank.effectScale -= 0.1f;
											}
											if(variableBank.effectScale2 <= 0.0f)
											{
												variableBank.effectScale2 = 0.0f;
											}
											else
											{
												variableBank.effectScale2 -= 0.1f;
											}
										}
										
									}
									else
									{
										if(variableBank.tmpCount < 4)
										{
											if(variableBank.effectScale >= 1.5f)
											{
												variableBank.effectScale = 1.5f;
											}
											if(variableBank.effectScale <= 0.0f)
											{
												variableBank.effectScale = 0.0f;
											}
											else
											{
												variableBank.effectScale -= 0.1f;
											}
											if(variableBank.effectScale2 <= 0.0f)
											{
												variableBank.effectScale2 = 0.0f;
											}
											else
											{
												variableBank.effectScale2 -= 0.1f;
											}
										}
									}
								}
								
							}
							// The bonus is paid only once the board is empty and bonusWillMinus is
							// 0. A full Config.MAX_BONUS is first held for up to 1300 ms through
							// effectKeepTimeNow.
							if(variableBank.tmpCount <= 0 && variableBank.bonusWillMinus == 0)
							{
								AudioManager.Current.StopSoundEffect("tonado");
								if(variableBank.bonus == Config.MAX_BONUS && variableBank.effectKeepTimeNow < 1300)
								{
									variableBank.effectKeepTimeNow += elapsedTime.Milliseconds;
								}
								else
								{
									// The bonus goes into both scoreWillAdd and scoreLevel, a
									// yellow ScoreSprite shows it at (240,212), and zeroing bonus
									// keeps it from being paid twice.
									if(variableBank.bonus > 0)
									{
										variableBank.scoreWillAdd += variableBank.bonus;
										variableBank.scoreLevel += variableBank.bonus;
										Config.scoreSpriteList.Add(new ScoreSprite(variableBank.bonus.ToString(), new Vector2(240,212), font55, Color.Yellow));
										variableBank.bonus = 0;
									}
									
									// The next step waits until scoreWillAdd is drained and any
									// tornado has shrunk to 0.
									if(variableBank.scoreWillAdd == 0 && (!variableBank.isNeddTonado || (variableBank.isNeddTonado && variableBank.effectScale <= 0)))
									{
										if(variableBank.score >= levelScore)
										{
											// Levels 49 and 99 go to ShowAnime. level is raised
											// here because that path does not call
											// handleNextLevel.
											if(variableBank.level == 49 || variableBank.level == 99)
											{
												variableBank.state = GameState.ShowAnime;
												variableBank.level += 1;
												PopStepForAnime();
											}
											else
											{
												handleNextLevel(true);
											}
										}
										else
										{
											// When the target is missed, the save-me offer starts:
											// the mask is fully opaque, its flags are reset, and
											// effectKeepTime restarts because ToSaveMe uses it as
											// the countdown.
											variableBank.maskAlpha = 1.0f;
											variableBank.state = GameState.ToSaveMe;
											variableBank.IsSaveMeHandled = false;
											variableBank.IsCanceled = false;
											variableBank.effectKeepTime = 0;
											setSaveMeLabelInfo();
										}

									}
								}
								
							}
						}
						else
						{
							variableBank.effectKeepTime += elapsedTime.Milliseconds;
						}
					}
				}
				else
				{
					// Before the round is locked, jewels simply update every frame.
					index = 0;
					foreach(RoundySprite jew in jewels_)
					{
						if(jew != null)
						{
							jew.Update(elapsedTime, totalTime, variableBank);
						}
						index++;
					}
				}
				// handleUpdate and setEffectPos run on every Playing frame after the grid work.
				handleUpdate(elapsedTime, totalTime);
				setEffectPos();
				// gameKeepTime is total play time in ms. 60*60*1000*50 = 180,000,000 ms, which is
				// 50 hours or 180,000 s. Past that it stops counting and only the 50-hour
				// achievement is checked. The 10-hour threshold is 36,000,000 ms, or 36,000 s.
				if(variableBank.gameKeepTime  > 60 * 60 * 1000 * 50)
				{

					if (!variableBank.achi_cost_time_180000 && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500)
					{
						variableBank.achi_cost_time_180000 = true;
						variableBank.achievementType = 27;
						Popup(new AchievementScreen(){
							Scale = 0,
							Origin = new Vector2(240, 400),
							Width = 480, Height = 800,
							Position = new Vector2(240, 400),
						}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
					}
				}
				else
				{	
					variableBank.gameKeepTime += elapsedTime.Milliseconds;
					if (!variableBank.achi_cost_time_36000 && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500 && variableBank.gameKeepTime  > 60 * 60 * 1000 * 10)
					{
						variableBank.achi_cost_time_36000 = true;
						variableBank.achievementType = 26;
						Popup(new AchievementScreen(){
							Scale = 0,
							Origin = new Vector2(240, 400),
							Width = 480, Height = 800,
							Position = new Vector2(240, 400),
						}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
					}
				}
				break;
			}
			// Undo updates every jewel and notes whether any is still in UndoScale; the panel may
			// not leave until none are.
			case GameState.Undo:
			{
				index = 0;
				bool isUndoScaling = false;
				foreach(RoundySprite jew in jewels_)
				{
					if(jew != null)
					{
						jew.Update(elapsedTime, totalTime, variableBank);
						if(!isUndoScaling && jew.state == RoundyState.UndoScale)
						{
							isUndoScaling = true;
						}
					}
					index++;
				}
				handleUpdate(elapsedTime, totalTime);
				UndoLayer.Update(elapsedTime, totalTime);
				if(!variableBank.isOnPosition)
				{
					// Drop-in: the speed is about 3000 px/s, since the quadratic term is tiny
					// (20*16*16/1e6 ≈ 0.005 at 16 ms). The panel and its two buttons move together
					// by about 48 px per 16 ms frame until Y passes 0.
					variableBank.fallingSpeed = 3000-20f*elapsedTime.Milliseconds*elapsedTime.Milliseconds/1000/1000;
					Vector2 pos = new Vector2(0, variableBank.fallingSpeed*elapsedTime.Milliseconds/1000);
					UndoLayer.Position += pos;
					OkButton.Position += pos;
					CancelButton.Position += pos;
					if(UndoLayer.Position.Y > 0)
					{
						variableBank.isOnPosition = true;
						// holdTime restarts on arrival and drives the 500 ms settle motion below.
						variableBank.holdTime = 0;
					}
				}
				else
				{
					variableBank.holdTime += elapsedTime.Milliseconds;
					if(variableBank.holdTime > 500)
					{
						// After 500 ms a confirm or cancel sends the panel up at about -2000 px/s
						// (about 32 px per 16 ms frame) while the mask fades 0.05 per frame.
						if(variableBank.IsSaveMeHandled || variableBank.IsCanceled)
						{
							if(UndoLayer.Position.Y < -800)
							{
								// Control returns to Playing only when the panel is above -800 and
								// no jewel is still in UndoScale. Undo achievements fire when the
								// lifetime undo count is exactly 1 or 100.
								if(!isUndoScaling)
								{
									variableBank.state = GameState.Playing;
									variableBank.IsCanceled = false;
									variableBank.IsSaveMeHandled = false;
									variableBank.isOnPosition = false;
									ButtonLayer.Enabled = true;
									variableBank.isUndoing = false;
									if(variableBank.undoTimesAll == 1)
									{
										if (!variableBank.achi_undo_1 && variableBank.state != GameState.Pause)
										{
											variableBank.achi_undo_1 = true;
											variableBank.achievementType = 16;
											Popup(new AchievementScreen(){
												Scale = 0,
												Origin = new Vector2(240, 400),
												Width = 480, Height = 800,
												Position = new Vector2(240, 400),
											}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
										}
									}
									else if(variableBank.undoTimesAll == 100)
									{
										if (!variableBank.achi_undo_100 && variableBank.state != GameState.Pause)
										{
											variableBank.achi_undo_100 = true;
											variableBank.achievementType = 17;
											Popup(new AchievementScreen(){
												Scale = 0,
												Origin = new Vector2(240, 400),
												Width = 480, Height = 800,
												Position = new Vector2(240, 400),
											}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
										}
									}
								} 
							}
							else
							{
								variableBank.maskAlpha -= 0.05f;
								variableBank.fallingSpeed = -2000-20f*elapsedTime.Milliseconds*elapsedTime.Milliseconds/1000/1000;
								Vector2 pos = new Vector2(0, variableBank.fallingSpeed*elapsedTime.Milliseconds/1000);
								UndoLayer.Position += pos;
								OkButton.Position += pos;
								CancelButton.Position += pos;
							}
						}
						else if(UndoLayer.Position != Vector2.Zero)
						{
							// While waiting for input, the panel and buttons snap back to their
							// resting spots if the settle motion left them elsewhere.
							UndoLayer.Position = Vector2.Zero;
							OkButton.Position = new Vector2(256, 370);
							CancelButton.Position = new Vector2(113, 370);
						}
					}
					else
					{
						// During the first 500 ms, positions reset to rest each frame and then
						// take an offset: the sum of the Config.Vector2s points weighted by
						// Maths.Bernstein, with holdTime / 500 as the curve parameter.
						UndoLayer.Position = Vector2.Zero;
						OkButton.Position = new Vector2(256, 370);
						CancelButton.Position = new Vector2(113, 370);
						for(var i = 0; i < Config.Vector2s.Count; i++){

							Vector2 pos = Maths.Bernstein(i, Config.Vector2s.Count - 1, variableBank.holdTime / 500) * Config.Vector2s[i];
							UndoLayer.Position += pos;
							OkButton.Position += pos;
							CancelButton.Position += pos;
						}
					}
				}
				break;
			}
			case GameState.ToSaveMe:
			{
				// The save-me layer is added only once, and the main buttons are disabled for as
				// long as it is shown.
				if(!HasLayer("SaveMeLayer"))
				{
					AddLayer(SaveMeLayer);
					ButtonLayer.Enabled = false;
				}
				SaveMeLayer.Update(elapsedTime, totalTime);
				if(!variableBank.isOnPosition)
				{
					// Same drop-in as the undo panel, with progressVec moving alongside. The
					// "saveme" sound plays once when the layer lands.
					variableBank.fallingSpeed = 3000-20f*elapsedTime.Milliseconds*elapsedTime.Milliseconds/1000/1000;
					Vector2 pos = new Vector2(0, variableBank.fallingSpeed*elapsedTime.Milliseconds/1000);
					SaveMeLayer.Position += pos;
					SaveMeButton.Position += pos;
					SkipButton.Position += pos;
					progressVec += pos;
					if(SaveMeLayer.Position.Y > 0)
					{
						variableBank.isOnPosition = true;
						variableBank.holdTime = 0;
						AudioManager.Current.PlaySoundEffect("saveme");
					}
				}
				else
				{
					variableBank.holdTime += elapsedTime.Milliseconds;
					if(variableBank.holdTime > 500)
					{
						// Leaving works as in Undo: about -2000 px/s upward with a 0.05 mask fade
						// per frame, until Y passes -800.
						if(variableBank.IsCanceled || variableBank.IsSaveMeHandled)
						{
							variableBank.maskAlpha -= 0.05f;
							variableBank.fallingSpeed = -2000-20f*elapsedTime.Milliseconds*elapsedTime.Milliseconds/1000/1000;
							Vector2 pos = new Vector2(0, variableBank.fallingSpeed*elapsedTime.Milliseconds/1000);
							SaveMeLayer.Position += pos;
							SaveMeButton.Position += pos;
							SkipButton.Position += pos;
							progressVec += pos;
							if(SaveMeLayer.Position.Y < -800)
							{
								// On cancel the game ends through PopStepGameover. On accept,
								// level is lowered by one before handleNextLevel(true), and
								// achievements tagged "ToSaveMe" fire at lifetime save counts of
								// exactly 1 or 100.
								if(variableBank.IsCanceled)
								{
									variableBank.IsCanceled = false;
									variableBank.IsSaveMeHandling = false;
									ButtonLayer.Enabled = true;
									variableBank.isOnPosition = false;
									PopStepGameover();
								}
								else
								{
									ButtonLayer.Enabled = true;
									variableBank.IsSaveMeHandling = false;

									variableBank.level -= 1;
									handleNextLevel(true);
									if(variableBank.undoTimesSaveAll == 1)
									{
										if (!variableBank.achi_saveme_1 && variableBank.state != GameState.Pause)
										{
											variableBank.achi_saveme_1 = true;
											variableBank.achievementType = 19;
											Popup(new AchievementScreen(){
												Scale = 0,
												Origin = new Vector2(240, 400),
												Width = 480, Height = 800,
												Position = new Vector2(240, 400),
												Tag = "ToSaveMe"
											}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
										}
									}
									else if(variableBank.undoTimesSaveAll == 100)
									{
										if (!variableBank.achi_saveme_100 && variableBank.state != GameState.Pause)
										{
											variableBank.achi_saveme_100 = true;
											variableBank.achievementType = 20;
											Popup(new AchievementScreen(){
												Scale = 0,
												Origin = new Vector2(240, 400),
												Width = 480, Height = 800,
												Position = new Vector2(240, 400),
												Tag = "ToSaveMe"
											}, new AEScaleEffect(TimeSpan.FromSeconds(0.2), 1.0f));
										}
									}
								}
								// isOnPosition is cleared on both paths so the next panel drops in
								// from the top again.
								variableBank.isOnPosition = false;
							}
						}
						else
						{
							if(SaveMeLayer.Position != Vector2.Zero) {
								SaveMeLayer.Position = Vector2.Zero;
								SaveMeButton.Position = new Vector2(180, 327);
								progressVec = new Vector2(161, 294);
								SkipButton.Position = new Vector2(317, 196);
							}
							// This unbraced if covers only the next line, so the countdown pauses
							// while IsSaveMeHandling is true. Once it passes SAVEME_KEEP_TIME the
							// offer cancels itself.
							if(!variableBank.IsSaveMeHandling)
							variableBank.effectKeepTime += elapsedTime.Milliseconds;
							if(variableBank.effectKeepTime > SAVEME_KEEP_TIME)
							{
								variableBank.IsCanceled = true;
							}
						}
					}
					else
					{
						// The first 500 ms use the same Bernstein-weighted settle offset as the
						// undo panel, applied to the layer, both buttons and progressVec.
						SaveMeLayer.Position = Vector2.Zero;
						SaveMeButton.Position = new Vector2(180, 327);
						progressVec = new Vector2(161, 294);
						SkipButton.Position = new Vector2(317, 196);
						for(var i = 0; i < Config.Vector2s.Count; i++){
							
							Vector2 pos = Maths.Bernstein(i, Config.Vector2s.Count - 1, variableBank.holdTime / 500) * Config.Vector2s[i];
							SaveMeLayer.Position += pos;
							SaveMeButton.Position += pos;
							SkipButton.Position += pos;
							progressVec += pos;
						}
					}
				}
				break;
			}
			case GameState.GameOver:
			{
				break;
			}
			case GameState.ShowAnime:
			{
				handleShowAnimeUpdate(elapsedTime, totalTime);
				break;
			}
			}
			// Coin sprites are walked from the end so that removing a finished one (Update returns
			// true) doesn't skip the next entry.
			int disaindex = coinDisappearingList.Count - 1;
			while(disaindex >= 0)
			{
				CoinDisappearSprite cds = coinDisappearingList[disaindex];
				if(cds.Update(elapsedTime, totalTime))
				{
					coinDisappearingList.Remove(cds);
				}

				disaindex--;
			}
			// The base screen update runs last, after every state branch.
			base.Update(elapsedTime, totalTime);
		}
	}
}
