/*
 * Finds groups of same-named jewels on a board whose neighbour checks assume rows and columns
 * 0..9, moves between levels, sets each level's target score, reports a finished board with its
 * click sequence to a web service, and saves the board to StateManager. handleNextLevel is the
 * main path. While the per-level counters still hold their values, it reports the level through
 * levelFlurry and uploadData. It then zeroes those counters, increments level when asked, picks
 * random cells for newRoundyList, and calls levelClear, which rebuilds the grids through initGame
 * and sets the target through setLevelScore. setRestartStatus sets level to 0, so the next
 * handleNextLevel(true) starts at level 1 and reports nothing. The shared state is variableBank,
 * the live grid jewels_ and the backup grid jewels_bk, which uploadData and saveJewels both read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;

using Newtonsoft.Json.Linq;

using Android.Content;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.XNA.GameCenter;
using MelraRel.Android.GameFramework.XNA.GameCenter.Models;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.XNA;
using MelraRel.Android.GameFramework.Networking;

namespace MelraRel.PopStar
{
	public partial class GamePlayScreen : GameScreen
	{
        /// <summary>
        /// Marks jew as visited, then tests its neighbours for the same jewName through
        /// checkThisJewels. fromI is the direction of the step that reached jew: 0 is row+1, 1 is
        /// row-1, 2 is col+1, 3 is col-1, and any other value means a starting cell, which checks
        /// all four. The neighbour it came from is not tested again. In click mode the search
        /// recurses through checkThisJewels. For example, a default call on (4,4) with matches at
        /// (5,4) and (6,4) reaches (5,4) with fromI 0, then (6,4) with fromI 0, and each of those
        /// also tests its left and right cells.
        /// </summary>
        private void FindCanDecJewels(RoundySprite jew, int fromI, bool isAutoDetect)
        {
            // The visited test is keyed by the current Row and Col. This method never clears
            // jewelsCheck, so a cell marked by an earlier search is skipped until jewelsCheck is
            // reset.
            if (jewelsCheck[jew.Row, jew.Col])
            {
                return;
            }

            jewelsCheck[jew.Row, jew.Col] = true;

            switch (fromI)
            {
                // Reached by moving to row+1, so the cells tested are row+1, col+1 and col-1, and
                // row-1 is skipped.
                case 0:
                    // The check Row < 9 keeps row+1 inside the hard-coded 0..9 range.
                    if (jew.Row < 9)
                    {
                        // In auto-detect mode one matching neighbour is enough, so the first match
                        // ends the whole search. In click mode every in-range neighbour is tested.
                        if (isAutoDetect)
                        {
                            if (checkThisJewels(jewels_[jew.Row + 1, jew.Col], jew.jewName, 0, isAutoDetect))
                            {
                                return;
                            }
                        }
                        else
                        {
                            checkThisJewels(jewels_[jew.Row + 1, jew.Col], jew.jewName, 0, isAutoDetect);
                        }
                    }
                    if (jew.Col < 9)
                    {
                        if (isAutoDetect)
                        {
                            if (checkThisJewels(jewels_[jew.Row, jew.Col + 1], jew.jewName, 2, isAutoDetect))
                            {
                                return;
                            }
                        }
                        else
                        {
                            checkThisJewels(jewels_[jew.Row, jew.Col + 1], jew.jewName, 2, isAutoDetect);
                        }
                    }
                    // The last neighbour in each case needs no early exit, because the method ends
                    // right after it.
                    if (jew.Col > 0)
                    {
                        checkThisJewels(jewels_[jew.Row, jew.Col - 1], jew.jewName, 3, isAutoDetect);
                    }

                    break;
                // Reached by moving to row-1, so the cells tested are row-1, col+1 and col-1, and
                // row+1 is skipped.
                case 1:
                    if (jew.Row > 0)
                    {
                        if (isAutoDetect)
                        {
                            if (checkThisJewels(jewels_[jew.Row - 1, jew.Col], jew.jewName, 1, isAutoDetect))
                            {
                                return;
                            }
                        }
                        else
                        {
                            checkThisJewels(jewels_[jew.Row - 1, jew.Col], jew.jewName, 1, isAutoDetect);
                        }
                    }
                    if (jew.Col < 9)
                    {
                        if (isAutoDetect)
                        {
                            if (checkThisJewels(jewels_[jew.Row, jew.Col + 1], jew.jewName, 2, isAutoDetect))
                            {
                                return;
                            }
                        }
                        else
                        {
                            checkThisJewels(jewels_[jew.Row, jew.Col + 1], jew.jewName, 2, isAutoDetect);
                        }
                    }
                    if (jew.Col > 0)
                    {
                        checkThisJewels(jewels_[jew.Row, jew.Col - 1], jew.jewName, 3, isAutoDetect);
                    }

                    break;
                // Reached by moving to col+1, so the cells tested are row+1, row-1 and col+1, and
                // col-1 is skipped.
                case 2:
                    if (jew.Row < 9)
                    {
                        if (isAutoDetect)
                        {
                            if (checkThisJewels(jewels_[jew.Row + 1, jew.Col], jew.jewName, 0, isAutoDetect))
                            {
                                return;
                            }
                        }
                        else
                        {
                            checkThisJewels(jewels_[jew.Row + 1, jew.Col], jew.jewName, 0, isAutoDetect);
                        }
                    }
                    if (jew.Row > 0)
                    {
                        if (isAutoDetect)
                        {
                            if (checkThisJewels(jewels_[jew.Row - 1, jew.Col], jew.jewName, 1, isAutoDetect))
                            {
                                return;
                            }
                        }
                        else
                        {
                            checkThisJewels(jewels_[jew.Row - 1, jew.Col], jew.jewName, 1, isAutoDetect);
                        }
                    }
                    if (jew.Col < 9)
                    {
                        checkThisJewels(jewels_[jew.Row, jew.Col + 1], jew.jewName, 2, isAutoDetect);
                    }

                    break;
                // Reached by moving to col-1, so the cells tested are row+1, row-1 and col-1, and
                // col+1 is skipped.
                case 3:
                    if (jew.Row < 9)
                    {
                        if (isAutoDetect)
                        {
                            if (checkThisJewels(jewels_[jew.Row + 1, jew.Col], jew.jewName, 0, isAutoDetect))
                            {
                                return;
                            }
                        }
                        else
                        {
                            checkThisJewels(jewels_[jew.Row + 1, jew.Col], jew.jewName, 0, isAutoDetect);
                        }
                    }
                    if (jew.Row > 0)
                    {
                        if (isAutoDetect)
                        {
                            if (checkThisJewels(jewels_[jew.Row - 1, jew.Col], jew.jewName, 1, isAutoDetect))
                            {
                                return;
                            }
                        }
                        else
                        {
                            checkThisJewels(jewels_[jew.Row - 1, jew.Col], jew.jewName, 1, isAutoDetect);
                        }
                    }
                    if (jew.Col > 0)
                    {
                        checkThisJewels(jewels_[jew.Row, jew.Col - 1], jew.jewName, 3, isAutoDetect);
                    }

                    break;
                // Starting cell: all four neighbours are tested in the order down, up, right,
                // left. In auto-detect mode the search stops at the first of them that matches.
                default:
                    if (jew.Row < 9)
                    {
                        if (isAutoDetect)
                        {
                            if (checkThisJewels(jewels_[jew.Row + 1, jew.Col], jew.jewName, 0, isAutoDetect))
                            {
                                return;
                            }
                        }
                        else
                        {
                            checkThisJewels(jewels_[jew.Row + 1, jew.Col], jew.jewName, 0, isAutoDetect);
                        }
                    }
                    if (jew.Row > 0)
                    {
                        if (isAutoDetect)
                        {
                            if (checkThisJewels(jewels_[jew.Row - 1, jew.Col], jew.jewName, 1, isAutoDetect))
                            {
                                return;
                            }
                        }
                        else
                        {
                            checkThisJewels(jewels_[jew.Row - 1, jew.Col], jew.jewName, 1, isAutoDetect);
                        }
                    }
                    if (jew.Col < 9)
                    {
                        if (isAutoDetect)
                        {
                            if (checkThisJewels(jewels_[jew.Row, jew.Col + 1], jew.jewName, 2, isAutoDetect))
                            {
                                return;
                            }
                        }
                        else
                        {
                            checkThisJewels(jewels_[jew.Row, jew.Col + 1], jew.jewName, 2, isAutoDetect);
                        }
                    }
                    if (jew.Col > 0)
                    {
                        checkThisJewels(jewels_[jew.Row, jew.Col - 1], jew.jewName, 3, isAutoDetect);
                    }
                    break;
            }

        }

        /// <summary>
        /// Tests one neighbour and returns true when it matches. A null cell, a jewel with
        /// isDispearing set, or a jewel with a different jewName never matches.
        /// </summary>
        private bool checkThisJewels(RoundySprite jew, string jewName, int fromI, bool isAutoDetect)
        {
            bool canDec = false;
            if (jew != null && !jew.isDispearing && jew.jewName.Equals(jewName))
            {
                // Auto-detect records the match and does not recurse. findJewelsAutoDetect
                // therefore only receives neighbours of cells that FindCanDecJewels was called on.
                if (isAutoDetect)
                {
                    findJewelsAutoDetect.Add(jew);
                    canDec = true;
                }
                else
                {
                    // Keys the jewel by where it ends up. For example, endRow 3 and endCol 7 give
                    // 37. findJewelsNow holds these keys, so a jewel reached by two paths joins
                    // the click group once.
                    var rc = jew.endRow * 10 + jew.endCol;

                    // Only jewels in RoundyState.Normal join the click group. A same-named jewel
                    // in any other state returns false and is not expanded.
                    if (jew.state == RoundyState.Normal && !findJewelsNow.Contains(rc))
                    {
                        findJewelsClick.Add(jew);
                        findJewelsNow.Add(rc);
                        canDec = true;
                        // The recursion passes the same fromI on, so the next cell skips the
                        // neighbour it was reached from. jewelsCheck prevents revisits by Row and
                        // Col, while findJewelsNow removes duplicates by end position.
                        FindCanDecJewels(jew, fromI, isAutoDetect);
                    }

                }
            }
            return canDec;
        }

        /// <summary>
        /// Adds coin sprites to coinDisappearingList for a spend of coinCost. Larger costs give
        /// more coins, up to a cap.
        /// </summary>
        public void addCoinMinusEffect(int coinCost)
        {
            // Integer division sets the count. A cost of 3 gives 2 coins and 20 gives 6. A cost of
            // 60 gives 14, which the cap below cuts to 10.
            int maxCoins = 2 + coinCost / 5;

            if (maxCoins > 10)
            {
                maxCoins = 10;
            }

            for (int i = 0; i < maxCoins; i++)
            {
                // Each coin gets a random x between 80 and 500 and a random y between -500 and
                // -1500. The second argument grows by 70 per coin, giving 0, 70, 140 and so on.
                coinDisappearingList.Add(new CoinDisappearSprite(new Vector2(RandomFactory.ARandomB(80, 500), RandomFactory.ARandomB(-500, -1500)), 70 * i, coinTexture));
            }
        }

        /// <summary>
        /// Sorts the per-level bomb count, saved-undo count and undo count into bands of 1, 2-3,
        /// 4-5 and up to 10. None of the branches assigns anything, so a call leaves all state
        /// unchanged.
        /// </summary>
        public void levelFlurry()
        {
            if (variableBank.bompTimesLevel > 0)
            {
                if (variableBank.bompTimesLevel == 1)
                {
                }
                else if (variableBank.bompTimesLevel <= 3 && variableBank.bompTimesLevel >= 2)
                {
                }
                else if (variableBank.bompTimesLevel <= 5 && variableBank.bompTimesLevel >= 4)
                {
                }
                else if (variableBank.bompTimesLevel <= 10)
                {
                }
            }
            if (variableBank.undoTimesSaveLevel > 0)
            {
                if (variableBank.undoTimesSaveLevel == 1)
                {
                }
                else if (variableBank.undoTimesSaveLevel <= 3 && variableBank.undoTimesSaveLevel >= 2)
                {
                }
                else if (variableBank.undoTimesSaveLevel <= 5 && variableBank.undoTimesSaveLevel >= 4)
                {
                }
                else if (variableBank.undoTimesSaveLevel <= 10)
                {
                }
            }
            if (variableBank.undoTimesLevel > 0)
            {
                if (variableBank.undoTimesLevel == 1)
                {
                    return;
                }
                if (variableBank.undoTimesLevel <= 3 && variableBank.undoTimesLevel >= 2)
                {
                    return;
                }
                if (variableBank.undoTimesLevel <= 5 && variableBank.undoTimesLevel >= 4)
                {
                    return;
                }
                if (variableBank.undoTimesLevel <= 10)
                {
                }
            }
        }
        /// <summary>
        /// Reads the stored upload flag for the current level from variableBank. There is one field
        /// per level from 1 to 100; any other level leaves levelUploaded false. The value stays in
        /// the local variable, and the method writes nothing back.
        /// </summary>
        void uploadLevelData()
        {
            bool levelUploaded = false;

            switch (variableBank.level)
            {
                case 1:
                    levelUploaded = variableBank.blnLevel1Uploaded;
                    break;
                case 2:
                    levelUploaded = variableBank.blnLevel2Uploaded;
                    break;
                case 3:
                    levelUploaded = variableBank.blnLevel3Uploaded;
                    break;
                case 4:
                    levelUploaded = variableBank.blnLevel4Uploaded;
                    break;
                case 5:
                    levelUploaded = variableBank.blnLevel5Uploaded;
                    break;
                case 6:
                    levelUploaded = variableBank.blnLevel6Uploaded;
                    break;
                case 7:
                    levelUploaded = variableBank.blnLevel7Uploaded;
                    break;
                case 8:
                    levelUploaded = variableBank.blnLevel8Uploaded;
                    break;
                case 9:
                    levelUploaded = variableBank.blnLevel9Uploaded;
                    break;
                case 10:
                    levelUploaded = variableBank.blnLevel10Uploaded;
                    break;
                case 11:
                    levelUploaded = variableBank.blnLevel11Uploaded;
                    break;
                case 12:
                    levelUploaded = variableBank.blnLevel12Uploaded;
                    break;
                case 13:
                    levelUploaded = variableBank.blnLevel13Uploaded;
                    break;
                case 14:
                    levelUploaded = variableBank.blnLevel14Uploaded;
                    break;
                case 15:
                    levelUploaded = variableBank.blnLevel15Uploaded;
                    break;
                case 16:
                    levelUploaded = variableBank.blnLevel16Uploaded;
                    break;
                case 17:
                    levelUploaded = variableBank.blnLevel17Uploaded;
                    break;
                case 18:
                    levelUploaded = variableBank.blnLevel18Uploaded;
                    break;
                case 19:
                    levelUploaded = variableBank.blnLevel19Uploaded;
                    break;
                case 20:
                    levelUploaded = variableBank.blnLevel20Uploaded;
                    break;
                case 21:
                    levelUploaded = variableBank.blnLevel21Uploaded;
                    break;
                case 22:
                    levelUploaded = variableBank.blnLevel22Uploaded;
                    break;
                case 23:
                    levelUploaded = variableBank.blnLevel23Uploaded;
                    break;
                case 24:
                    levelUploaded = variableBank.blnLevel24Uploaded;
                    break;
                case 25:
                    levelUploaded = variableBank.blnLevel25Uploaded;
                    break;
                case 26:
                    levelUploaded = variableBank.blnLevel26Uploaded;
                    break;
                case 27:
                    levelUploaded = variableBank.blnLevel27Uploaded;
                    break;
                case 28:
                    levelUploaded = variableBank.blnLevel28Uploaded;
                    break;
                case 29:
                    levelUploaded = variableBank.blnLevel29Uploaded;
                    break;
                case 30:
                    levelUploaded = variableBank.blnLevel30Uploaded;
                    break;
                case 31:
                    levelUploaded = variableBank.blnLevel31Uploaded;
                    break;
                case 32:
                    levelUploaded = variableBank.blnLevel32Uploaded;
                    break;
                case 33:
                    levelUploaded = variableBank.blnLevel33Uploaded;
                    break;
                case 34:
                    levelUploaded = variableBank.blnLevel34Uploaded;
                    break;
                case 35:
                    levelUploaded = variableBank.blnLevel35Uploaded;
                    break;
                case 36:
                    levelUploaded = variableBank.blnLevel36Uploaded;
                    break;
                case 37:
                    levelUploaded = variableBank.blnLevel37Uploaded;
                    break;
                case 38:
                    levelUploaded = variableBank.blnLevel38Uploaded;
                    break;
                case 39:
                    levelUploaded = variableBank.blnLevel39Uploaded;
                    break;
                case 40:
                    levelUploaded = variableBank.blnLevel40Uploaded;
                    break;
                case 41:
                    levelUploaded = variableBank.blnLevel41Uploaded;
                    break;
                case 42:
                    levelUploaded = variableBank.blnLevel42Uploaded;
                    break;
                case 43:
                    levelUploaded = variableBank.blnLevel43Uploaded;
                    break;
                case 44:
                    levelUploaded = variableBank.blnLevel44Uploaded;
                    break;
                case 45:
                    levelUploaded = variableBank.blnLevel45Uploaded;
                    break;
                case 46:
                    levelUploaded = variableBank.blnLevel46Uploaded;
                    break;
                case 47:
                    levelUploaded = variableBank.blnLevel47Uploaded;
                    break;
                case 48:
                    levelUploaded = variableBank.blnLevel48Uploaded;
                    break;
                case 49:
                    levelUploaded = variableBank.blnLevel49Uploaded;
                    break;
                case 50:
                    levelUploaded = variableBank.blnLevel50Uploaded;
                    break;
                case 51:
                    levelUploaded = variableBank.blnLevel51Uploaded;
                    break;
                case 52:
                    levelUploaded = variableBank.blnLevel52Uploaded;
                    break;
                case 53:
                    levelUploaded = variableBank.blnLevel53Uploaded;
                    break;
                case 54:
                    levelUploaded = variableBank.blnLevel54Uploaded;
                    break;
                case 55:
                    levelUploaded = variableBank.blnLevel55Uploaded;
                    break;
                case 56:
                    levelUploaded = variableBank.blnLevel56Uploaded;
                    break;
                case 57:
                    levelUploaded = variableBank.blnLevel57Uploaded;
                    break;
                case 58:
                    levelUploaded = variableBank.blnLevel58Uploaded;
                    break;
                case 59:
                    levelUploaded = variableBank.blnLevel59Uploaded;
                    break;
                case 60:
                    levelUploaded = variableBank.blnLevel60Uploaded;
                    break;
                case 61:
                    levelUploaded = variableBank.blnLevel61Uploaded;
                    break;
                case 62:
                    levelUploaded = variableBank.blnLevel62Uploaded;
                    break;
                case 63:
                    levelUploaded = variableBank.blnLevel63Uploaded;
                    break;
                case 64:
                    levelUploaded = variableBank.blnLevel64Uploaded;
                    break;
                case 65:
                    levelUploaded = variableBank.blnLevel65Uploaded;
                    break;
                case 66:
                    levelUploaded = variableBank.blnLevel66Uploaded;
                    break;
                case 67:
                    levelUploaded = variableBank.blnLevel67Uploaded;
                    break;
                case 68:
                    levelUploaded = variableBank.blnLevel68Uploaded;
                    break;
                case 69:
                    levelUploaded = variableBank.blnLevel69Uploaded;
                    break;
                case 70:
                    levelUploaded = variableBank.blnLevel70Uploaded;
                    break;
                case 71:
                    levelUploaded = variableBank.blnLevel71Uploaded;
                    break;
                case 72:
                    levelUploaded = variableBank.blnLevel72Uploaded;
                    break;
                case 73:
                    levelUploaded = variableBank.blnLevel73Uploaded;
                    break;
                case 74:
                    levelUploaded = variableBank.blnLevel74Uploaded;
                    break;
                case 75:
                    levelUploaded = variableBank.blnLevel75Uploaded;
                    break;
                case 76:
                    levelUploaded = variableBank.blnLevel76Uploaded;
                    break;
                case 77:
                    levelUploaded = variableBank.blnLevel77Uploaded;
                    break;
                case 78:
                    levelUploaded = variableBank.blnLevel78Uploaded;
                    break;
                case 79:
                    levelUploaded = variableBank.blnLevel79Uploaded;
                    break;
                case 80:
                    levelUploaded = variableBank.blnLevel80Uploaded;
                    break;
                case 81:
                    levelUploaded = variableBank.blnLevel81Uploaded;
                    break;
                case 82:
                    levelUploaded = variableBank.blnLevel82Uploaded;
                    break;
                case 83:
                    levelUploaded = variableBank.blnLevel83Uploaded;
                    break;
                case 84:
                    levelUploaded = variableBank.blnLevel84Uploaded;
                    break;
                case 85:
                    levelUploaded = variableBank.blnLevel85Uploaded;
                    break;
                case 86:
                    levelUploaded = variableBank.blnLevel86Uploaded;
                    break;
                case 87:
                    levelUploaded = variableBank.blnLevel87Uploaded;
                    break;
                case 88:
                    levelUploaded = variableBank.blnLevel88Uploaded;
                    break;
                case 89:
                    levelUploaded = variableBank.blnLevel89Uploaded;
                    break;
                case 90:
                    levelUploaded = variableBank.blnLevel90Uploaded;
                    break;
                case 91:
                    levelUploaded = variableBank.blnLevel91Uploaded;
                    break;
                case 92:
                    levelUploaded = variableBank.blnLevel92Uploaded;
                    break;
                case 93:
                    levelUploaded = variableBank.blnLevel93Uploaded;
                    break;
                case 94:
                    levelUploaded = variableBank.blnLevel94Uploaded;
                    break;
                case 95:
                    levelUploaded = variableBank.blnLevel95Uploaded;
                    break;
                case 96:
                    levelUploaded = variableBank.blnLevel96Uploaded;
                    break;
                case 97:
                    levelUploaded = variableBank.blnLevel97Uploaded;
                    break;
                case 98:
                    levelUploaded = variableBank.blnLevel98Uploaded;
                    break;
                case 99:
                    levelUploaded = variableBank.blnLevel99Uploaded;
                    break;
                case 100:
                    levelUploaded = variableBank.blnLevel100Uploaded;
                    break;
            }
        }

        /// <summary>
        /// Runs when a player login succeeds and submits the current variableBank.level to
        /// GameCenterManager.Current.
        /// </summary>
        private void Current_LoginSucceed(object sender, PlayerEventArgs e)
        {
            GameCenterManager.Current.SubmitUserLevel(variableBank.level);
        }

        /// <summary>
        /// Keeps maxLevel as the highest level reached. It never lowers maxLevel, including when
        /// setRestartStatus sets level back to 0.
        /// </summary>
        public void handleMaxLevel()
        {
            if (variableBank.level > variableBank.maxLevel)
            {
                variableBank.maxLevel = variableBank.level;
            }
        }

        /// <summary>
        /// Sets up the next level when isLevelUp is true, or the current level again when it is
        /// false. Either way it resets the per-level counters, picks the random newRoundyList cells
        /// and calls levelClear.
        /// </summary>
        public void handleNextLevel(bool isLevelUp)
        {
            // Level 0 means nothing has been played since setRestartStatus, so there is nothing to
            // report. uploadData has to run before the counters below are zeroed, because its
            // conditions and tags read bombTimes, roundyRemain, colorClear and bigWin.
            if (variableBank.level > 0)
            {
                levelFlurry();
                uploadData();
            }
            variableBank.levelPassTime = 0;
            variableBank.bombTimes = 0;
            variableBank.roundyRemain = 0;
            variableBank.colorClear = 0;
            variableBank.bigWin = 0;

            if (isLevelUp)
            {
                variableBank.level++;
            }

            // This check comes after the increment. After a restart at level 0, a call with
            // isLevelUp true therefore sees level 1 here.
            if (variableBank.level > 0)
            {
                uploadLevelData();
            }

            // Runs after the increment, so maxLevel can move up to the level about to be played.
            handleMaxLevel();

            // A new or restarted level has no move history, so the undo button starts disabled and
            // shows its off background.
            isTargetScoreHandle = true;
            UndoButton.Background = undoOff;
            UndoButton.Enabled = false;

            variableBank.newRoundyList.Clear();

            // backItems holds the cell indices 0..99 that have not yet been chosen for
            // newRoundyList.
            var backItems = new List<int>();

            for (var k = 0; k < 100; k++)
            {
                backItems.Add(k);
            }

            var countBuff = 0;

            // Because && binds tighter than ||, this reads as levels 50-60 or 100-110. The bands
            // that follow are 61-70 or 111-120, then 71-80 or 121-130. Every other level keeps
            // countBuff at 0, so newRoundyList stays empty.
            if (variableBank.level > 49 && variableBank.level < 61 ||
                variableBank.level > 99 && variableBank.level < 111)
            {
                countBuff = RandomFactory.ARandomB(2, 5);
            }
            else if (variableBank.level > 60 && variableBank.level < 71 ||
                variableBank.level > 110 && variableBank.level < 121)
            {
                countBuff = RandomFactory.ARandomB(5, 8);
            }
            else if (variableBank.level > 70 && variableBank.level < 81 ||
                variableBank.level > 120 && variableBank.level < 131)
            {
                countBuff = RandomFactory.ARandomB(7, 10);
            }

            for (var i = 0; i < countBuff; i++)
            {
                // The random value is used as an index, so ARandomB must return less than
                // backItems.Count here. Each value in backItems is unique, so removing the picked
                // value guarantees distinct picks. For example, a countBuff of 3 yields three
                // different cell indices.
                var rb = backItems[RandomFactory.ARandomB(0, backItems.Count)];
                variableBank.newRoundyList.Add(rb);
                backItems.Remove(rb);
            }

            // levelClear passes variableBank.level to setLevelScore, so the level must already be
            // final at this point.
            levelClear();

            PopupLevel();

            if (!ButtonLayer.Enabled)
            {
                ButtonLayer.Enabled = true;
            }
        }

        /// <summary>
        /// Sends the backup board and the player's click sequence to Config.URL when the level's
        /// results meet the thresholds in PopStarGame.Current.uParam.
        /// </summary>
        public void uploadData()
        {
            // Requires IsUp to be 0 and bombTimes to be within the Bomb limit, plus at least one
            // of three: roundyRemain at most Remain, colorClear at most Color, or bigWin at least
            // BigWin. For example, with Bomb 1 and Remain 5, a level with bombTimes 0 and
            // roundyRemain 3 qualifies whatever the other two values are.
            if (jewels_bk != null && PopStarGame.Current.uParam != null && PopStarGame.Current.uParam.IsUp == 0 &&
                variableBank.bombTimes <= PopStarGame.Current.uParam.Bomb &&
                (variableBank.roundyRemain <= PopStarGame.Current.uParam.Remain ||
                 variableBank.colorClear <= PopStarGame.Current.uParam.Color ||
                 variableBank.bigWin >= PopStarGame.Current.uParam.BigWin))
            {
                var str = "";
                var noNull = true;

                // foreach over a two-dimensional array walks it row by row. str therefore gets the
                // first letter of each jewName in that order, one character per cell.
                foreach (var jew in jewels_bk)
                {
                    if (jew != null)
                    {
                        str = string.Format("{0}{1}", str, jew.jewName.Substring(0, 1));
                    }
                    else
                    {
                        // A single empty cell in jewels_bk cancels the whole upload.
                        noNull = false;
                        break;
                    }
                }

                if (noNull)
                {
                    var step = "";

                    foreach (var po in variableBank.clickSteps)
                    {
                        // X is padded to two digits but Y is not. Point(3,7) gives "037", and
                        // Point(12,5) gives "125".
                        step = string.Format("{0}{1:D2}{2}", step, po.X, po.Y);
                    }

                    // The tags value joins remain, color, bigWin and bomb with semicolons, giving
                    // for example "3;2;1;0".
                    var param = new HttpParam[] 
                    { 
                        new HttpParam("appId", "YOUR_APP_ID"),
                        new HttpParam("tags", string.Format("{0};{1};{2};{3}", variableBank.roundyRemain, variableBank.colorClear, variableBank.bigWin, variableBank.bombTimes)),
                        new HttpParam("data", str),
                        new HttpParam("solution", step)
                    };

                    GameServiceRequest.Send(new Task(),
                        new Uri(Config.URL),
                        param, t =>
                            {
                                System.Threading.Tasks.Task.Run(() =>
                                        {
                                            try
                                            {
                                                // The callback only acts on an error. When the
                                                // request reports one and has a Completed handler,
                                                // it passes a GameServiceResult carrying that error
                                                // to the handler on a thread-pool task. Any
                                                // exception thrown there is caught and dropped.
                                                if (t.Error != null)
                                                {
                                                    if (t.Completed != null)
                                                    {
                                                        t.Completed(new GameServiceResult
                                                        {
                                                            Error = t.Error
                                                        });
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        });
                            });
                }
            }
        }

        /// <summary>
        /// Creates fresh sprite lists and an empty jewels_ grid of ROW by COLUMN. The Config lists
        /// are static, so they are replaced for every user of Config, not just this screen.
        /// </summary>
        private void initGame()
        {
            disappearJewels = new List<RoundySprite>();
            Config.scoreSpriteList = new List<ScoreSprite>();
            Config.scoreTotalList = new List<ScoreTotalSprite>();
            Config.bompCoinList = new List<BompCoinSprite>();
            Config.psList = new List<ParticleSystem>();
            csList = new List<CoinSprite>();
            jewels_ = new RoundySprite[ROW, COLUMN];

            // While variableBank.IsSaveMeHandled is true, the existing jewels_bk and its contents
            // are kept, and uploadData and saveJewels go on reading that grid.
            if (!variableBank.IsSaveMeHandled)
            {
                jewels_bk = new RoundySprite[ROW, COLUMN];
            }
        }

        /// <summary>
        /// Resets all per-level state and sets variableBank.state to GameState.LevelClear.
        /// handleNextLevel calls it after choosing the level.
        /// </summary>
        void levelClear()
        {
            testStep = -1;

            initGame();

            variableBank.steps = 0;
            variableBank.starFrame = 0;

            variableBank.undoTimesSaveLevel = 0;
            variableBank.undoTimesLevel = 0;
            variableBank.bompTimesLevel = 0;

            Config.isUpdatedNow = false;
            variableBank.ohMyGodShare = false;
            variableBank.isBomb = false;
            setBombButtonStatus();
            variableBank.gameKeepTimeLevelClear = 0;


            // jewSteps is a 10-by-10 table of lists. Each list starts with the cell's own
            // coordinates, so cell (2,5) begins with Vector3(2, 5, 0). The fixed size of 10 means
            // ROW and COLUMN must not exceed 10, or the indexing throws.
            variableBank.jewSteps = new List<Vector3>[10][];

            for (var i = 0; i < ROW; i++)
            {
                var iArray = new List<Vector3>[10];

                for (var j = 0; j < COLUMN; j++)
                {
                    iArray[j] = new List<Vector3>();
                    iArray[j].Add(new Vector3(i, j, 0));
                }

                variableBank.jewSteps[i] = iArray;
            }

            variableBank.isTargetCleared = false;
            variableBank.holdTime = 0;

            variableBank.isTonadoScaled = false;
            variableBank.isNeddTonado = false;
            variableBank.effectType = EffectType.None;
            variableBank.effectFrame = 0;
            variableBank.levelClearFrame = 0;
            variableBank.effectKeepTimeNow = 0;
            variableBank.effectKeepTime = 0;
            variableBank.scale1 = variableBank.scale2 = variableBank.scale3 = variableBank.scale4 = 0;
            // setLevelScore also copies bonus into bonusShow. That copy still holds the old bonus,
            // and bonusShow is set again below.
            setLevelScore(variableBank.level);
            variableBank.scoreWillAdd = 0;
            variableBank.scoreLevel = 0;
            variableBank.scoreSteps = new List<int>();
            variableBank.coinsSteps = new List<int>();
            variableBank.clickSteps = new List<Point>();
            variableBank.state = GameState.LevelClear;
            variableBank.IsHandledClear = false;
            generateRow = 9;

            variableBank.moveColumnCount = 0;
            variableBank.tmpColumn = COLUMN;
            // tmpCount starts at 100, one per cell of the 10-by-10 board, and tmpColumn starts at
            // the full COLUMN count.
            variableBank.tmpCount = 100;
            findJewelsClick.Clear();
            findJewelsAutoDetect.Clear();
            variableBank.tonadoSoundStatus = false;

            // bonus restarts at Config.MAX_BONUS. bonusShow is set after bonus so that it shows
            // the new value.
            variableBank.bonus = Config.MAX_BONUS;
            variableBank.bonusWillMinus = 0;
            variableBank.bonusShow = Config.MAX_BONUS;
            variableBank.showHintScore = variableBank.showDisppearScore = false;
        }

        /// <summary>
        /// Resets the whole session: save-me flags, statistics, coin counters, level and score. It
        /// does not reset maxLevel. With level at 0, the next handleNextLevel(true) skips reporting
        /// and starts level 1.
        /// </summary>
        public void setRestartStatus()
        {
            variableBank.IsSaveMeHandling = false;
            variableBank.IsSaveMeHandled = false;
            variableBank.isDataUploaded = false;
            variableBank.tonadoSoundStatus = false;

            //Statistics
            variableBank.clearAllTimes = 0;
            variableBank.niceTimes = 0;
            variableBank.perfectTimes = 0;
            variableBank.excellentTimes = 0;
            variableBank.impossibleTimes = 0;
            variableBank.ohMyGodTimes = 0;

            variableBank.moneyEarn = 0;
            variableBank.moneyCost = 0;
            variableBank.gameKeepTimeLevelClear = 0;
            variableBank.undoTimes = 0;
            variableBank.undoTimesSave = 0;
            variableBank.bombTimes = 0;
            variableBank.isBomb = false;
            setBombButtonStatus();
            variableBank.coinsBuyPopedCnt = variableBank.coinsBuyClickedCnt = variableBank.coinsBuySucceedCnt = 0;

            //re start
            variableBank.level = 0;
            variableBank.score = 0;
            coinFallingList = new List<CoinFallingSprite>();
            coinDisappearingList = new List<CoinDisappearSprite>();
        }

        /// <summary>
        /// Puts the bomb button back to its normal texture and enables it. Both callers clear
        /// variableBank.isBomb just before calling it.
        /// </summary>
        void setBombButtonStatus()
        {
            BompButton.Background = contentManager.Load<Texture2D>("Textures\\GameScreen\\btn_bomb");
            BompButton.Enabled = true;
        }

        /// <summary>
        /// Sets levelScore, the target score for the given level. Levels 1 to 9 use a fixed table,
        /// and higher levels use linear bands whose ends meet, so the target never drops between
        /// bands.
        /// </summary>
        void setLevelScore(int level)
        {
            if (level == 1)
            {
                levelScore = 1000;
            }
            else if (level == 2)
            {
                levelScore = 3000;
            }
            else if (level == 3)
            {
                levelScore = 6000;
            }
            else if (level == 4)
            {
                levelScore = 8000;
            }
            else if (level == 5)
            {
                levelScore = 10000;
            }
            else if (level == 6)
            {
                levelScore = 13000;
            }
            else if (level == 7)
            {
                levelScore = 15000;

            }
            else if (level == 8)
            {
                levelScore = 17000;
            }
            else if (level == 9)
            {
                levelScore = 20000;
            }
            else if (level >= 10 && level <= 60)
            {
                // Adds 4000 per level: level 10 gives 24000, and level 60 gives 224000, which is
                // the base of the next band.
                levelScore = 20000 + (level - 9) * 4000;
            }
            else if (level >= 61 && level <= 100)
            {
                // Adds 3000 per level: level 61 gives 227000, and level 100 gives 344000.
                levelScore = 224000 + (level - 60) * 3000;
            }
            else if (level >= 101 && level <= 130)
            {
                // Adds 2000 per level: level 101 gives 346000, and level 130 gives 404000.
                levelScore = 344000 + (level - 100) * 2000;
            }
            else
            {
                // Level 131 gives 407000. Level 0 or below also lands here, so level 0 gives
                // 404000 - 390000 = 14000.
                levelScore = 404000 + (level - 130) * 3000;
            }

            variableBank.bonusShow = variableBank.bonus;
        }

        /// <summary>
        /// Saves the board into StateManager under keys SAVE_STR_0 to SAVE_STR_99. The live jewels
        /// are saved first, then backup or empty entries fill the remaining keys, and one Save call
        /// writes everything.
        /// </summary>
        public void saveJewels()
        {
            var count = 0;

            // Without a backup grid nothing is stored or saved, but showNow still runs.
            if (jewels_bk != null)
            {
                var indexList = new List<int>();

                for (var i = 0; i < ROW; i++)
                {
                    for (var j = 0; j < COLUMN; j++)
                    {
                        if (jewels_[i, j] != null)
                        {
                            count++;
                            // The key comes from the jewel's original cell, so OriRow 2 and OriCol
                            // 3 give 23. The second pass looks up keys by grid cell, which depends
                            // on this keying.
                            var jewIndex = jewels_[i, j].OriRow * 10 + jewels_[i, j].OriCol;

                            indexList.Add(jewIndex);

                            var rb = new RoundyBank();
                            rb.jewels_row = i;
                            rb.jewels_col = j;
                            rb.isOnShow = true;
                            // jewels_row and jewels_col record where the jewel is now. A jewel
                            // that started at (2,3) and now sits at (5,3) is stored under key 23
                            // with jewels_row 5.
                            rb = saveRoundyBank(rb, jewels_[i, j]);
    
                            StateManager.Shared.Set<RoundyBank>(string.Format("{0}_{1}", SAVE_STR, jewIndex.ToString()), rb);
                        }
                    }
                }

                // index counts the keys filled by this second pass, meaning keys that no live
                // jewel claimed.
                index = 0;

                for (var i = 0; i < ROW; i++)
                {
                    for (var j = 0; j < COLUMN; j++)
                    {
                        int jewIndex = i * 10 + j;

                        // Every key 0..99 that no live jewel claimed is written here too, so
                        // entries from an earlier save are overwritten. A backup jewel at that
                        // cell is stored with isOnShow false and no jewels_row or jewels_col; an
                        // empty cell stores null.
                        if (!indexList.Contains(jewIndex))
                        {
                            if (jewels_bk[i, j] != null)
                            {
                                RoundyBank rb = new RoundyBank();

                                rb.isOnShow = false;

                                rb = saveRoundyBank(rb, jewels_bk[i, j]);

                                StateManager.Shared.Set<RoundyBank>(string.Format("{0}_{1}", SAVE_STR, jewIndex.ToString()), rb);
                            }
                            else
                            {
                                StateManager.Shared.Set<RoundyBank>(string.Format("{0}_{1}", SAVE_STR, jewIndex.ToString()), null);
                            }

                            index++;
                        }
                    }
                }

                StateManager.Shared.Save();
            }

            showNow();
        }

        /// <summary>
        /// Copies the sprite's position, motion, animation and state fields into rb and returns it.
        /// jewels_row, jewels_col and isOnShow are not touched here, so they keep whatever the
        /// caller set.
        /// </summary>
        RoundyBank saveRoundyBank(RoundyBank rb, RoundySprite jew)
        {
            rb.Col = jew.Col;
            rb.Row = jew.Row;
            rb.OriRow = jew.OriRow;
            rb.OriCol = jew.OriCol;
            rb.endRow = jew.endRow;
            rb.endCol = jew.endCol;
            rb.endRowStep = jew.endRowStep;
            rb.jewName = jew.jewName;
            rb.TextureName = jew.TextureName;
            rb.blinkFrequney = jew.blinkFrequney;
            rb.clearWaitTime = jew.clearWaitTime;
            rb.disAppearIndex = jew.disAppearIndex;
            rb.effected = jew.effected;
            rb.fallDistance = jew.fallDistance;
            rb.frameSelected = jew.frameSelected;
            rb.initPositionY = jew.initPositionY;
            rb.isBeginFalling = jew.isBeginFalling;
            rb.isDispearing = jew.isDispearing;
            rb.isFallingHandled = jew.isFallingHandled;
            rb.isHandledClear = jew.isHandledClear;
            rb.isBomb = jew.isBomb;
            rb.isReadyToBeClear = jew.isReadyToBeClear;
            rb.isSelected = jew.isSelected;
            rb.keepTime = jew.keepTime;
            rb.keepTimeNow = jew.keepTimeNow;
            rb.keepTimeToBomb = jew.keepTimeToBomb;
            rb.moveSteps = jew.moveSteps;
            rb.moveToLeftDistance = jew.moveToLeftDistance;
            rb.notDrawJewel = jew.notDrawJewel;
            rb.Position = ((Element)jew).Position;
            rb.R = jew.R;
            rb.rotateAngle = jew.rotateAngle;
            rb.rotateAngleSelf = jew.rotateAngleSelf;
            rb.rotateScale = jew.rotateScale;
            rb.RP = jew.RP;
            rb.scaleCountDown = jew.scaleCountDown;
            rb.score = jew.score;
            rb.shakedY = jew.shakedY;
            rb.startSpeed = jew.startSpeed;
            rb.state = jew.state;
            rb.t = jew.t;
            rb.targetPositionY = jew.targetPositionY;

            return rb;
        }

        /// <summary>
        /// Has an empty body; saveJewels calls it at the end whether or not anything was saved.
        /// </summary>
        void showNow()
        {
        }
	}
}
