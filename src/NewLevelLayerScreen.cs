/*
 * Shows a panel announcing the coming level and its target score, drops it from above the screen,
 * plays a short settle motion, holds it, then lifts it away and closes the screen. LoadContent
 * resets board fields in the shared variable bank, builds the labels, and computes the target from
 * the level number. Update drives the motion through isOnPosition and holdTime, both kept in that
 * bank. Draw adds two vertical lines that follow the panel. When the panel leaves the top, the
 * game state becomes Start.
 */
#region using

using System;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics;
using MelraRel.Android.GameFramework;
using Microsoft.Xna.Framework.Content;
using MelraRel.Android.GameFramework.XNA.Graphics.Graphic2D;

#endregion
namespace MelraRel.PopStar
{
  class NewLevelLayerScreen : GameScreen
  {
    const int COLUMN = 10;
    Layer NewLevelLayer;
    ContentManager contentManager;
    VariableBank variableBank;
    Label NewLevelLabel;
    Label NewTarget;
    Label NewTargetContent;
    SpriteFont font30;
    Texture2D bk;
    Layer buttonLayer;
    int levelScore;
    float alpha = 1.0f;
    public NewLevelLayerScreen()
    {
      Name = "NewLevelLayerScreen";
      Orientation = DisplayOrientation.Portrait;
    }

    public NewLevelLayerScreen(Layer buttonLayer)
    {
      Name = "NewLevelLayerScreen";
      Orientation = DisplayOrientation.Portrait;
      this.buttonLayer = buttonLayer;
    }

    public override void Initialize()
    {
      base.Initialize();
      MovedDetectionDisabled = true;
    }

    protected override void LoadContent()
    {
      BackKeyPressed += (s, e) => { };
      variableBank = PopStarGame.Current.variableBank;
      // Resets shared board bookkeeping before play: the first game mode, no moved columns, and
      // tmpColumn at the full 10-column width.
      variableBank.GameMode = PopStarGame.Current.GameModes[0];
      variableBank.moveColumnCount = 0;
      variableBank.tmpColumn = COLUMN;
      // The 480x800 texture is disposed in UnloadContent, so creation and disposal must stay
      // paired.
      bk = new Color(0, 0, 0, 200).ToTexture2D((Context as AEGame).GraphicsDevice, 480, 800);
      //content manager
      contentManager = new ContentManager((PopStarGame.Current).
                             Services, "Content");
      if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
      {
        font30 = contentManager.Load<SpriteFont>("Fonts\\Huakang30");
      }
      else
      {
        font30 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF30");
      }
      //layer
      NewLevelLayer = new Layer() 
      {
           Position = new Vector2(93f, -250f),
           Width = 293,
           Height = 189
      };
      //backGround
      NewLevelLayer.AddChild(new Label()
                    {
                      Background = contentManager.Load<Texture2D>("Textures\\GameScreen\\tanchukuang"),
                    });
      //New Level 1
      NewLevelLabel = new Label() 
      {
        Alignment = AlignmentType.Center,
        Position = new Vector2(10f, 22f),
        Width = 270,
        Font = font30, Color = Color.White,
        
      };
      
      //目标得分
      NewTarget = new Label()
      {
        Alignment = AlignmentType.Center,
        Position = new Vector2(10f, 70f),
        Width = 270,
        Font = font30,
        Text=PopStarGame.Current.Language==PopStarGame.Lan.ch?"目标得分":"Target Score",
        Color=Color.White,
        
      };
      //targetContent
      NewTargetContent = new Label() 
      {
        Alignment = AlignmentType.Center,
        Position = new Vector2(10f, 115f),
        Width = 270,
        Font = font30, Color = Color.White,
        
      };
      NewLevelLayer.AddChild(NewLevelLabel);
      NewLevelLayer.AddChild(NewTarget);
      NewLevelLayer.AddChild(NewTargetContent);
      AddChild(NewLevelLayer);
      base.LoadContent();
      // Placing the panel at Y -250, above the visible area, makes the drop in Update start
      // off-screen.
      NewLevelLayer.Position = new Vector2(93f, -250f);
      NewLevelLabel.Text = string.Format("{0} {1}", PopStarGame.Current.Language == PopStarGame.Lan.ch ? "关卡" : "Level", variableBank.level);
      // This call must come before the next line, because it fills the levelScore field that the
      // target text reads.
      setLevelScore(variableBank.level);
      // Chinese shows the bare number; English prefixes "is ", so level 1 reads "Target Score"
      // then "is 1000".
      NewTargetContent.Text = string.Format("{0}{1}", PopStarGame.Current.Language == PopStarGame.Lan.ch ? "" : "is ", levelScore);
    }

    public override void UnloadContent()
    {
      // Unloading releases the font and the background texture loaded through this manager.
      contentManager.Unload();
      bk.Dispose();
      base.UnloadContent();
    }

    public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
    {
      // Drop phase: speed is about 2000 px/s, so a 16 ms frame gives 20*16*16/1e6 ≈ 0.005 off the
      // speed and moves about 32 px, which covers the 461 px from -250 to 211 in roughly 15
      // frames.
      if (!variableBank.isOnPosition)
      {
        //弹跳效果
        variableBank.fallingSpeed = 2000.0f - 20.0f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000 / 1000;
        NewLevelLayer.Position += new Vector2(0.0f, variableBank.fallingSpeed * elapsedTime.Milliseconds / 1000);
        if (NewLevelLayer.Position.Y > 211f)
        {
          // Y may overshoot 211 here; the settle branch below resets it to exactly 211 on the next
          // frame.
          variableBank.isOnPosition = true;
          variableBank.holdTime = 0;
          return;
        }
      }
      else
      {
        variableBank.holdTime += elapsedTime.Milliseconds;
        // After 1600 ms of holding, the panel rises at about 1000 px/s and needs roughly 0.56 s to
        // pass -350.
        if (variableBank.holdTime > 1600)
        {
          variableBank.fallingSpeed = -1000.0f - 20.0f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000 / 1000;
          NewLevelLayer.Position += new Vector2(0.0f, variableBank.fallingSpeed * elapsedTime.Milliseconds / 1000);
          if (NewLevelLayer.Position.Y < -350f)
          {
            // Clearing isOnPosition lets the next screen of this kind start with its drop phase.
            variableBank.state = GameState.Start;            
            variableBank.isOnPosition = false;
            ExitScreen();
            return;
          }
         
        }
        else
          if (variableBank.holdTime>500)
          {
            return;
          }
          else
          {
            // For the first 500 ms, each frame rebuilds the position from the rest point (93, 211)
            // plus every Config.Vector2s entry weighted by Maths.Bernstein, with degree Count-1
            // and holdTime/500 as the parameter.
            NewLevelLayer.Position = new Vector2(93f, 211f);
            for (int i = 0; i < Config.Vector2s.Count; i++)
            {
              NewLevelLayer.Position += Maths.Bernstein(i, Config.Vector2s.Count - 1,variableBank.holdTime/500)*Config.Vector2s[i];
            }
          }

      }
        
      
    }

    public override void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
    {
      #region 方法体
      base.Draw(spriteBatch, elapsedTime, totalTime);
      #region 分隔直线
      // The lines are drawn in their own Begin/End pair after base.Draw, so they appear over the
      // screen's children.
      spriteBatch.Begin();
      //总体框左边竖线
      Line.DrawLine(spriteBatch, BrushType.Smooth, Color.White, 2, new Vector2(113f, NewLevelLayer.Position.Y + 11f), new Vector2(113f, -1f));
      //总体框右边竖线
      Line.DrawLine(spriteBatch, BrushType.Smooth, Color.White, 2, new Vector2(354f, NewLevelLayer.Position.Y + 11f), new Vector2(354f, -1f));
      spriteBatch.End();
      #endregion
      #endregion
    }
    /// <summary>
    /// 设置关卡目标分数
    /// </summary>
    /// <param name="level"></param>
    private void setLevelScore(int level)
    {
      if (level == 1)
      {
        levelScore = 1000;
        return;
      }
      if (level == 2)
      {
        levelScore = 3000;
        return;
      }
      if (level == 3)
      {
        levelScore = 6000;
        return;
      }
      if (level == 4)
      {
        levelScore = 8000;
        return;
      }
      if (level == 5)
      {
        levelScore = 10000;
        return;
      }
      if (level == 6)
      {
        levelScore = 13000;
        return;
      }
      if (level == 7)
      {
        levelScore = 15000;
        return;
      }
      if (level == 8)
      {
        levelScore = 17000;
        return;
      }
      if (level == 9)
      {
        levelScore = 20000;
        return;
      }
      // For example, level 10 gives 24000 and level 60 gives 20000+51*4000 = 224000, which is the
      // base of the next range.
      if (level >= 10 && level <= 60)
      {
        levelScore = 20000 + (level-9)*4000;
        return;
      }
      if (level >= 61 && level <= 100)
      {
        // Level 100 gives 224000+40*3000 = 344000, the base of the next range.
        levelScore = 224000+(level-60)*3000;
        return;
      }
      if (level >= 101 && level <= 130)
      {
        // Level 130 gives 344000+30*2000 = 404000, the base used beyond 130.
        levelScore = 344000 + (level - 100) * 2000;
        return;
      }
      // Level 131 gives 407000; a level of 0 or less also lands here, so level 0 gives
      // 404000-390000 = 14000.
      levelScore = 404000 + (level - 130) * 3000;

    }
   
  }
}
