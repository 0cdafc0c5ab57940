/*
 * Restores the play board from per-cell snapshot entries held in the shared StateManager, and
 * holds a few small game-state helpers. resetJewels either moves to the next level when the saved
 * "IsAllJewelsNull" flag is set, or rebuilds each cell's sprite from its RoundyBank entry, keyed
 * by SAVE_STR plus a running cell index. Rebuilt sprites go into jewels_bk by loop position, and
 * into jewels_ by their saved board position. IsAllJewelsNull reports whether jewels_ holds any
 * sprite at all. Pause swaps the game state into and out of GameState.Pause, and PopupLevel shows
 * a new-level overlay.
 */
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;

namespace MelraRel.PopStar
{
    public partial class GamePlayScreen : GameScreen
    {
        /// <summary>
        /// Rebuilds the grid from saved entries and then refreshes the display and the level score.
        /// </summary>
        public void resetJewels(GameState state)
        {
            // When the saved flag is set, no cells are restored: handleNextLevel(false) runs
            // instead, and the flag is cleared so that the next restore does not skip again.
            if(StateManager.Shared.Get<bool>("IsAllJewelsNull"))
            {
                handleNextLevel(false);
                StateManager.Shared.Set<bool>("IsAllJewelsNull",false);
                return;
            }
            // jewels_bk is recreated empty, so cells with no saved entry stay null in it.
            jewels_bk = new RoundySprite[ROW, COLUMN];
            // index walks the cells in row-major order, so cell (i, j) reads the key suffix
            // i*COLUMN + j. For example, if COLUMN were 10, cell (2, 3) would read SAVE_STR +
            // "_23".
            index = 0;
            variableBank.tmpCount = 0;
            for (int i = 0; i < ROW; i++)
            {
                for (int j = 0; j < COLUMN; j++)
                {
                    RoundyBank key = StateManager.Shared.Get<RoundyBank>(SAVE_STR + "_" + index.ToString());
                    // A missing entry leaves jewelsCheck and jewels_ untouched for that cell, but
                    // index still advances below so later cells keep their keys.
                    if (key != null)
                    {
                        RoundySprite sprite = new RoundySprite(contentManager, key.TextureName, kuan, el);
                        sprite.OriRow = key.OriRow;
                        sprite.OriCol = key.OriCol;
                        sprite.Col = key.Col;
                        sprite.Row = key.Row;
                        sprite.jewName = key.jewName;
                        sprite.TextureName = key.TextureName;
                        sprite.endRow = key.endRow;
                        sprite.endCol = key.endCol;
                        sprite.endRowStep = key.endRowStep;
                        sprite.blinkFrequney = key.blinkFrequney;
                        sprite.clearWaitTime = key.clearWaitTime;
                        sprite.disAppearIndex = key.disAppearIndex;
                        sprite.effected = key.effected;
                        sprite.fallDistance = key.fallDistance;
                        sprite.frameSelected = key.frameSelected;
                        sprite.initPositionY = key.initPositionY;
                        sprite.isBeginFalling = key.isBeginFalling;
                        sprite.isDispearing = key.isDispearing;
                        sprite.isFallingHandled = key.isFallingHandled;
                        sprite.isHandledClear = key.isHandledClear;
                        sprite.isBomb = key.isBomb;
                        sprite.isReadyToBeClear = key.isReadyToBeClear;
                        sprite.isSelected = key.isSelected;
                        sprite.keepTime = key.keepTime;
                        sprite.keepTimeNow = key.keepTimeNow;
                        sprite.keepTimeToBomb = key.keepTimeToBomb;
                        sprite.moveSteps = key.moveSteps;
                        sprite.moveToLeftDistance = key.moveToLeftDistance;
                        sprite.notDrawJewel = key.notDrawJewel;
                        sprite.Position = key.Position;
                        sprite.R = key.R;
                        sprite.rotateAngle = key.rotateAngle;
                        sprite.rotateAngleSelf = key.rotateAngleSelf;
                        sprite.rotateScale = key.rotateScale;
                        sprite.RP = key.RP;
                        sprite.scaleCountDown = key.scaleCountDown;
                        sprite.score = key.score;
                        sprite.shakedY = key.shakedY;
                        sprite.startSpeed = key.startSpeed;
                        sprite.state = key.state;
                        sprite.t = key.t;
                        // A sprite saved during an undo animation restarts in the Normal state
                        // with its bomb flag cleared, t at 0 and scale 1, instead of resuming a
                        // half-finished undo.
                        if(sprite.state == RoundyState.UndoScale || sprite.state == RoundyState.UndoMove)
                        {
                            sprite.isBomb = false;
                            sprite.state = RoundyState.Normal;
                            sprite.t = 0.0f;
                            sprite.rotateScale = 1.0f;
                        }
                        sprite.targetPositionY = key.targetPositionY;
                        this.jewels_bk[i,j] = sprite;
                        jewelsCheck[i, j] = false;
                        // Placement into jewels_ uses the saved jewels_row and jewels_col, not i
                        // and j; -1 in either one keeps the sprite in jewels_bk only. tmpCount,
                        // reset to 0 above, ends as the number of sprites placed.
                        if(key.jewels_row != -1 && key.jewels_col != -1)
                        {
                            jewels_[key.jewels_row, key.jewels_col] = sprite;
                            variableBank.tmpCount++;
                            sprite.setFont(font35);
                        }
                    }
                    index++;
                }
            }

            showNow();
            setLevelScore(variableBank.level);
        }

        /// <summary>
        /// Returns true when the array is unallocated or when every element is null, and returns
        /// false at the first non-null element.
        /// </summary>
        public bool IsAllJewelsNull()
        {
            if (jewels_ == null)
                return true;
            foreach (var item in jewels_)
            {
                if (item != null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Pause(true) stores the current state in lastState before switching to Pause;
        /// Pause(false) puts lastState back.
        /// </summary>
        public void Pause(bool b)
        {
            if(b)
            {
                variableBank.lastState = variableBank.state;
                variableBank.state = GameState.Pause;
            }
            else
            {
                variableBank.state = variableBank.lastState;
            }
        }

        public void PopupLevel()
        {
            NewLevelLayerScreen nlls = new NewLevelLayerScreen();
            this.Popup(nlls);
        }
    }
}
