/*
 * Advances the game screen's celebration effects and animated counters by one update step. The
 * shared variableBank chooses which effect runs: Nice, Excellent, Perfect, Impossible or OhMyGod.
 * Each effect waits until effectKeepTimeNow passes its delay, then moves on by one effectFrame per
 * call, setting scale, alpha, position, sounds, particles and vibration. When an effect ends it
 * sets effectType back to None and effectFrame to 0, and it may pop up an achievement screen.
 * After the effect step, the method updates the sprite and particle lists and removes finished
 * items. It then moves pending bonus, score and coin amounts into their totals a chunk at a time
 * and checks the coin achievement.
 */
using System;
using System.Collections.Generic;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MelraRel.Android.GameFramework.XNA.Effects;

namespace MelraRel.PopStar
{
    public partial class GamePlayScreen : GameScreen
    {
        /// <summary>
        /// Meant to be called once per update; frame counters step per call, not per unit of time,
        /// so all frame thresholds below are counts of calls made after the delay has passed.
        /// </summary>
        public void handleUpdate(TimeSpan elapsedTime, TimeSpan totalTime) {
            // EffectType.None and any other value fall through to the default branch, so only the
            // shared list and counter updates below the switch run.
            switch (variableBank.effectType)
            {
                //Very Nice 爆炸 黄色
                case EffectType.Nice:

                    //先打开遮罩
                    if (variableBank.effectKeepTimeNow > variableBank.effectKeepTime + 200 + RETAIN_TIME_SINGLE) {
                        // isLight flips on even frames, so it changes state every second call;
                        // frame 0 flips it, frame 1 leaves it, frame 2 flips it back.
                        if (variableBank.effectFrame % 2 == 0)
                        {
                            isLight = !isLight;
                        }
                        #region 缩放比例
                        // Frames 0 to 3 zoom the caption in from 5 to 1. Frames 4 to 55 hit no
                        // case and leave the scale at 1, which holds the caption still before the
                        // bounce.
                        switch (variableBank.effectFrame)
                        {
                            case 0:
                                variableBank.effectScale = 5;
                                break;
                            case 1:
                                // The sound plays once, on the second frame of the effect, at the
                                // same moment the scale reaches 3.5.
                                AudioManager.Current.PlaySoundEffect("nice");
                                variableBank.effectScale = 3.5f;
                                break;
                            case 2:
                                variableBank.effectScale = 2;
                                break;

                            case 3:
                                variableBank.effectScale = 1;
                                //爆炸
                                if (variableBank.IsPlayEffect)
                                {
                                    // Ten yellow explosion systems start at the frame where the
                                    // scale settles at 1. Each has one particle placed from
                                    // RandomFactory.ARandomB with bounds 133–333 for x and 271–351
                                    // for y.
                                    for (int a = 0; a < 10; a++)
                                    {
                                        ParticleSystem s = new ParticleSystem(contentManager, 1, el.BulletEffectList[2], "explosions\\yellow");
                                        s.AddParticles(new Vector2(RandomFactory.ARandomB(133f, 333f), RandomFactory.ARandomB(271f, 351f)));
                                        // The system only joins Config.psList here; its Update and
                                        // removal happen in the particle loop near the end of this
                                        // method.
                                        Config.psList.Add(s);  //此处添加后可能会有执行顺序问题
                                    }
                                }
                                break;
                            default:
                                // Past frame 55 the caption bounces. It grows toward endScale,
                                // then shrinks toward a lower target until the end test passes.
                                if (variableBank.effectFrame > 55)
                                {
                                    // The step size depends on the endScale written at the end of
                                    // the previous call, so the first bounce call uses 0.22 and
                                    // later calls usually use 0.4. Trace with scale 1, addScale
                                    // true and endScale not 0.8 or 1.6: 1.22, 1.62, 2.02. The
                                    // third call then clears addScale and shrinks to 1.62 in the
                                    // same call, then 1.22, then 0.82, and the effect ends.
                                    float addScaleNum = variableBank.endScale != 0.8f ? 0.22f : 0.4f;
                                    // endScale stays 1.6 only when it already holds 1.6; otherwise
                                    // the growth target is 2. After the first bounce call it holds
                                    // 1 or 0.8, so the target becomes 2.
                                    variableBank.endScale = variableBank.endScale == 1.6f ? variableBank.endScale : 2;

                                    // Growth is allowed up to 0.2 above the target, so the last
                                    // step may overshoot endScale (2.02 against 2 in the trace
                                    // above).
                                    if ((variableBank.effectScale + addScaleNum <= variableBank.endScale + 0.2f) && variableBank.addScale)
                                    {
                                        variableBank.effectScale += addScaleNum;
                                    }
                                    // Once the scale reaches the target, addScale goes false and
                                    // the growth branch stays off. Nothing in this method sets
                                    // addScale back to true, so it must already be true when a new
                                    // effect starts if the caption is to grow at all.
                                    if (variableBank.effectScale >= variableBank.endScale)
                                    {
                                        variableBank.addScale = false;
                                    }
                                    // The same field now switches to the shrink target: 1 after a
                                    // 1.6 target, otherwise 0.8. The next call's step size comes
                                    // from this stored value.
                                    variableBank.endScale = variableBank.endScale == 1.6f ? 1f : 0.8f;

                                    // Shrinking stops before the scale would fall below endScale
                                    // minus 0.4, so with target 0.8 the floor is 0.4.
                                    if ((variableBank.effectScale - addScaleNum >= variableBank.endScale - 0.4f) && !variableBank.addScale)
                                    {
                                        variableBank.effectScale -= addScaleNum;
                                    }
                                    // The effect ends once the scale is within 0.1 above the
                                    // shrink target while shrinking; 0.82 is at or below 0.9, so
                                    // the traced run ends there.
                                    if (variableBank.effectScale <= variableBank.endScale + 0.1f && !variableBank.addScale)
                                    {
                                        variableBank.effectType = EffectType.None;
                                        variableBank.effectFrame = 0;
                                    }
                                }
                                break;
                        }
                        // The frame advances only once the delay has passed, so frame 0 is the
                        // first call after the delay.
                        variableBank.effectFrame++;
                        #endregion
                    } else {
                        // Until the delay passes, each call only accumulates time.
                        // TimeSpan.Milliseconds is the millisecond component, which equals the
                        // full step only for steps shorter than one second.
                        variableBank.effectKeepTimeNow += elapsedTime.Milliseconds;
                    }
                    break;
                // Excellent shares the delay, the zoom-in and the bounce with Nice. It adds a
                // stream of star particles and an achievement check, and its bounce starts later,
                // after frame 70.
                case EffectType.Excellent:
                    if (variableBank.effectKeepTimeNow > variableBank.effectKeepTime + 200 + RETAIN_TIME_SINGLE) {
                        if (variableBank.effectFrame % 2 == 0)
                        {
                            isLight = !isLight;
                        }
                        #region 缩放比例
                        // The zoom-in is the same as for Nice, with the sound on frame 1. The
                        // scale stays at 1 from frame 3 until the bounce.
                        switch (variableBank.effectFrame)
                        {
                            case 0:
                                variableBank.effectScale = 5;
                                break;
                            case 1:
                                variableBank.effectScale = 3.5f;
                                AudioManager.Current.PlaySoundEffect("excellent");
                                break;
                            case 2:
                                variableBank.effectScale = 2;
                                break;
                            case 3:
                                variableBank.effectScale = 1;
                                break;
                        }
                        // A star system spawns on every even frame from 4 to 48, which gives 23
                        // systems over the effect. Each uses one of two star textures, picked by
                        // RandomFactory.ARandomB(0, 2).
                        if (variableBank.effectFrame > 2 && variableBank.effectFrame < 50 && variableBank.IsPlayEffect && variableBank.effectFrame % 2 == 0)
                        {
                            //new一个四脚星出来
                            ParticleSystem s = new ParticleSystem(contentManager, 1, el.BulletEffectList[2], "explosions\\star_perfect" + (RandomFactory.ARandomB(0, 2) == 0 ? "1" : "2"));
                            s.AddParticles(new Vector2(RandomFactory.ARandomB(133f, 333f), RandomFactory.ARandomB(271f, 351f)));
                            Config.psList.Add(s);  //此处添加后可能会有执行顺序问题
                        }
                        // The bounce begins on frame 71, the first frame past 70. It follows the
                        // same grow-then-shrink rules described for Nice.
                        if (variableBank.effectFrame > 70)
                        {
                            float addScaleNum = variableBank.endScale != 0.8f ? 0.22f : 0.4f;
                            variableBank.endScale = variableBank.endScale == 1.6f ? variableBank.endScale : 2;
                            
                            if ((variableBank.effectScale + addScaleNum <= variableBank.endScale + 0.2f) && variableBank.addScale) {
                                variableBank.effectScale += addScaleNum;
                            }
                            if (variableBank.effectScale >= variableBank.endScale)
                            {
                                variableBank.addScale = false;
                            }
                            variableBank.endScale = variableBank.endScale == 1.6f ? 1f : 0.8f;

                            if ((variableBank.effectScale - addScaleNum >= variableBank.endScale - 0.4f) && !variableBank.addScale)
                            {
                                variableBank.effectScale -= addScaleNum;
                            }

                            if (variableBank.effectScale <= variableBank.endScale + 0.1f && !variableBank.addScale)
                            {
                                variableBank.effectType = EffectType.None;
                                variableBank.effectFrame = 0;
                                // The achievement fires only once the excellent count reaches 500,
                                // the flag is still unset, the game is not paused and
                                // targetClearedTime is above 1500. The flag is set first, so the
                                // popup cannot repeat for later effects.
                                if (variableBank.excellentTimesAll >= 500 && !variableBank.achi_excellent_500 && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500) {
                                    variableBank.achi_excellent_500 = true;
                                    // achievementType is written before the popup is created, so
                                    // the popup screen can read which achievement to show.
                                    variableBank.achievementType = 8;
                                    // The popup is a 480×800 AchievementScreen centred at (240,
                                    // 400) that starts at Scale 0. It is handed an AEScaleEffect
                                    // of 0.2 seconds with target 1 and no navigation parameters.
                                    Popup(new AchievementScreen()
                                    {
                                        Scale = 0f,
                                        Origin = new Vector2(240f, 400f),
                                        Width = 480,
                                        Height = 800,
                                        Position = new Vector2(240f, 400f)
                                    }, new AEScaleEffect(TimeSpan.FromSeconds(0.2f), 1f), new NavigationParameter[0]);
                                   
                                }
                            }
                        }
                        // For Excellent, the frame counter also advances once per call after the
                        // delay.
                        variableBank.effectFrame++;
                        #endregion
                    } else {
                        variableBank.effectKeepTimeNow += elapsedTime.Milliseconds;
                    }
                    break;
                // Perfect adds a rotation and a fade-out to the zoom and bounce, and it bursts ten
                // star systems at frame 3 instead of streaming them.
                case EffectType.Perfect:
                    if (variableBank.effectKeepTimeNow > variableBank.effectKeepTime + 200 + RETAIN_TIME_SINGLE) {
                        if (variableBank.effectFrame % 2 == 0)
                        {
                            isLight = !isLight;
                        }
                        #region
                        switch (variableBank.effectFrame)
                        {
                            case 0:
                                variableBank.effectScale = 5;
                                break;
                            case 1:
                                variableBank.effectScale = 3.5f;
                                AudioManager.Current.PlaySoundEffect("perfect");
                                break;
                            case 2:
                                variableBank.effectScale = 2;
                                break;
                            case 3:
                                variableBank.effectScale = 1;
                                if (variableBank.IsPlayEffect)
                                {
                                    for (int i = 0; i < 10; i++)
                                    {
                                        // Using i % 2 to pick the texture alternates the two star
                                        // textures, giving five systems of each.
                                        ParticleSystem s = new ParticleSystem(contentManager, 1, el.BulletEffectList[2], "explosions\\star_perfect" + (i % 2 == 0 ? "1" : "2"));
                                        s.AddParticles(new Vector2(RandomFactory.ARandomB(133f, 333f), RandomFactory.ARandomB(271f, 351f)));
                                        Config.psList.Add(s);  
                                    }
                                }
                                break;
                        }
                        // Alpha is reset to fully opaque on every call. The fade below only takes
                        // effect from frame 71 onward.
                        variableBank.effectAlpha = 1f;
                        // The rotation grows by 0.1 each frame for as long as the effect runs and
                        // is never reset here.
                        variableBank.rotateAngle += 0.1f;
                        if (variableBank.effectFrame > 70)
                        {
                            // The fade drops alpha by 0.1 per frame after frame 70: frame 75 gives
                            // 0.5 and frame 80 gives 0. The bounce runs at the same time, so the
                            // caption may end before it is fully transparent.
                            variableBank.effectAlpha = 1f - 0.1f * (variableBank.effectFrame - 70);
                            // The clamp keeps alpha from going negative if the bounce lasts past
                            // frame 80.
                            if (variableBank.effectAlpha < 0) {
                                variableBank.effectAlpha = 0;
                            }
                            float addScaleNum = variableBank.endScale != 0.8f ? 0.22f : 0.4f;
                            variableBank.endScale = variableBank.endScale == 1.6f ? variableBank.endScale : 2;

                            if ((variableBank.effectScale + addScaleNum <= variableBank.endScale + 0.2f) && variableBank.addScale)
                            {
                                variableBank.effectScale += addScaleNum;
                            }
                            if (variableBank.effectScale >= variableBank.endScale)
                            {
                                variableBank.addScale = false;
                            }
                            variableBank.endScale = variableBank.endScale == 1.6f ? 1f : 0.8f;

                            if ((variableBank.effectScale - addScaleNum >= variableBank.endScale - 0.4f) && !variableBank.addScale)
                            {
                                variableBank.effectScale -= addScaleNum;
                            }
                            if (variableBank.effectScale <= variableBank.endScale + 0.1f && !variableBank.addScale)
                            {
                                variableBank.effectType = EffectType.None;
                                variableBank.effectFrame = 0;
                                // The perfect-count achievement needs 100 or more, uses
                                // achievementType 9, and has the same pause and targetClearedTime
                                // guards as the others.
                                if (variableBank.perfectTimesAll >= 100 && !variableBank.achi_perfect_100 && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500)
                                {
                                    variableBank.achi_perfect_100 = true;
                                    variableBank.achievementType = 9;
                                    Popup(new AchievementScreen()
                                    {
                                        Scale = 0f,
                                        Origin = new Vector2(240f, 400f),
                                        Width = 480,
                                        Height = 800,
                                        Position = new Vector2(240f, 400f)
                                    }, new AEScaleEffect(TimeSpan.FromSeconds(0.2f), 1f), new NavigationParameter[0]);

                                }
                            }
                        }
                        variableBank.effectFrame++;
                        #endregion
                    } else {
                        variableBank.effectKeepTimeNow += elapsedTime.Milliseconds;
                    }
                    break;
                // Impossible slides a caption in from the left while it zooms. It vibrates the
                // device, then holds until frame 71 before ending.
                case EffectType.Impossible:
                    if (variableBank.effectKeepTimeNow > variableBank.effectKeepTime + 200 + RETAIN_TIME_SINGLE) {
                        
                        // The isLight test uses the frame value from before this call's increment,
                        // so the flashing follows the same even/odd rhythm as the other effects.
                        if (variableBank.effectFrame % 2 == 0)
                        {
                            isLight = !isLight;
                        }
                        #region 缩放比例
                        // Unlike the other effects, the frame is incremented before use here, so
                        // the first call after the delay sees frame 1.
                        variableBank.effectFrame++;
                        if (variableBank.effectFrame == 1)
                        {
                            AudioManager.Current.PlaySoundEffect("impossible");
                        }
                        // The scale falls by 1 per frame: 4, 3, 2, 1 on frames 1 to 4. On frame 5
                        // it would be 0, and the check below clamps it to 1.
                        variableBank.effectScale = 5 - variableBank.effectFrame * 1;
                        if (variableBank.effectFrame == 1)
                        {
                            // Over frames 1 to 3 the caption moves along x from −100 to 0 to 90 at
                            // y 129, and its alpha rises through 0.6, 0.8 and 1.
                            variableBank.surprisePosition = new Vector2(-100, 129);
                            variableBank.effectAlpha = 0.6f;
                        }
                        else if (variableBank.effectFrame == 2)
                        {
                            variableBank.surprisePosition = new Vector2(0, 129);
                            variableBank.effectAlpha = 0.8f;
                        }
                        else if (variableBank.effectFrame == 3)
                        {
                            variableBank.surprisePosition = new Vector2(90, 129);
                            variableBank.effectAlpha = 1f;
                            if (variableBank.IsPlayEffect)
                            {
                                for (int i = 0; i < 10; i++)
                                {
                                    ParticleSystem s = new ParticleSystem(contentManager, 1, el.BulletEffectList[2], "explosions\\star_perfect" + (i % 2 == 0 ? "1" : "2"));
                                    s.AddParticles(new Vector2(RandomFactory.ARandomB(133f, 333f), RandomFactory.ARandomB(271f, 351f)));
                                    Config.psList.Add(s);
                                }
                            }
                            if (variableBank.IsPlayVibrate)
                            {
                                // The Android vibrator system service is looked up on each use and
                                // vibrates for 500 milliseconds, but only when the IsPlayVibrate
                                // setting is on.
                                global::Android.OS.Vibrator vib = (global::Android.OS.Vibrator)Game.Activity.GetSystemService("vibrator");
                                vib.Vibrate(500);
                            }
                        }
                        // The clamp runs from frame 5 onward. The end check sits inside it, so the
                        // effect can only end once the zoom has finished.
                        if (variableBank.effectScale < 1)
                        {
                            variableBank.effectScale = 1f;
                            // The effect ends on frame 71. ButtonLayer is moved back to the origin
                            // here as part of the reset.
                            if (variableBank.effectFrame > 70)
                            {
                                variableBank.effectType = EffectType.None;
                                ButtonLayer.Position = new Vector2(0, 0);
                                variableBank.effectFrame = 0;
                                // The impossible-count achievement needs 50 or more and uses
                                // achievementType 10.
                                if (variableBank.impossibleTimesAll >= 50 && !variableBank.achi_impossible_50 && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500)
                                {
                                    variableBank.achi_impossible_50 = true;
                                    variableBank.achievementType = 10;
                                    Popup(new AchievementScreen()
                                    {
                                        Scale = 0f,
                                        Origin = new Vector2(240f, 400f),
                                        Width = 480,
                                        Height = 800,
                                        Position = new Vector2(240f, 400f)
                                    }, new AEScaleEffect(TimeSpan.FromSeconds(0.2f), 1f), new NavigationParameter[0]);

                                }
                            }
                        }
                        #endregion
                    } else {
                        variableBank.effectKeepTimeNow += elapsedTime.Milliseconds;
                    }
                    break;
                // OhMyGod zooms and drops a caption, grants 100 coins, and later starts lightning
                // and a shower of falling coins. It then fades out over about fifty frames.
                case EffectType.OhMyGod:
                    if (variableBank.effectKeepTimeNow > variableBank.effectKeepTime + 200 + RETAIN_TIME_SINGLE) {
                        
                        if (variableBank.effectFrame % 2 == 0)
                        {
                            isLight = !isLight;
                        }
                        #region 缩放比例
                        // As with Impossible, the frame is incremented first, and the scale runs
                        // 4, 3, 2, 1 before being clamped to 1 from frame 5.
                        variableBank.effectFrame++;
                        variableBank.effectScale = 5 - variableBank.effectFrame * 1;
                        // Alpha is forced to 1 every call; only frames 1 and 2 override it, and
                        // the fade after frame 50 rewrites it again.
                        variableBank.effectAlpha = 1f;
                        if (variableBank.effectFrame == 1)
                        {
                            AudioManager.Current.PlaySoundEffect("omygod");
                            variableBank.surprisePosition = new Vector2(74, -144);
                            variableBank.effectAlpha = 0.6f;
                            //增加金卷
                            variableBank.moneyEarn += 100;
                            variableBank.coinsAdded += 100;
                            variableBank.coinsSteps.Add(100);
                        }
                        else if (variableBank.effectFrame == 2)
                        {
                            // The caption drops along y from −144 to −44 to 45 at x 74 over frames
                            // 1 to 3.
                            variableBank.surprisePosition = new Vector2(74, -44);
                            variableBank.effectAlpha = 0.8f;
                        }
                        else if (variableBank.effectFrame == 3)
                        {
                            if (variableBank.IsPlayVibrate)
                            {
                                global::Android.OS.Vibrator vib = (global::Android.OS.Vibrator)Game.Activity.GetSystemService("vibrator");
                                vib.Vibrate(500);
                            }
                            variableBank.surprisePosition = new Vector2(74, 45);
                        } else if (variableBank.effectFrame == 10) {
                            if (variableBank.IsPlayEffect)
                            {
                                for (int i = 0; i < 10; i++)
                                {
                                    ParticleSystem s = new ParticleSystem(contentManager, 1, el.BulletEffectList[2], "explosions\\starlz" + (i % 2 == 0 ? "1" : "2"));
                                    s.AddParticles(new Vector2(RandomFactory.ARandomB(133f, 333f), RandomFactory.ARandomB(271f, 351f)));
                                    Config.psList.Add(s);
                                }
                            }
                            AudioManager.Current.PlaySoundEffect("SepDisapp");
                            // A new array replaces any bolts from an earlier OhMyGod run, and
                            // InitElectricEffectSpe fills each of its slots.
                            electricEffectSpe = new ElectricEffect[5];
                            for (int i = 0; i < 5; i++) {
                                // Each bolt starts near (238, 316) with an offset from −150 to 50
                                // on each axis, and ends with an offset from −50 to 150. This
                                // tends to make the bolts run down and to the right.
                                InitElectricEffectSpe(i, new Vector2(238 + RandomFactory.ARandomB(-150, 50), 316 + RandomFactory.ARandomB(-150, 50)), new Vector2(238 + RandomFactory.ARandomB(-50, 150), 316 + RandomFactory.ARandomB(-50, 150)));
                            }
                        }
                        // Frames 1 to 4, before the scale clamps, take the else branch below. From
                        // frame 5 on this branch handles the steady phase.
                        if (variableBank.effectScale < 1)
                        {
                            // After frame 10 the glow is on only on frames divisible by 6 (12, 18,
                            // 24 and so on), giving a short flash every six calls.
                            if (variableBank.effectFrame > 10 && variableBank.effectFrame % 6 == 0)
                            {
                                isMyGodLight = true;
                            }
                            else {
                                isMyGodLight = false;
                            }
                            variableBank.effectScale = 1f;
                            if (variableBank.effectFrame > 50)
                            {
                                // Alpha falls by 0.02 per frame after frame 50: frame 75 gives 0.5
                                // and frame 100 gives about 0. The effect ends on the first frame
                                // where alpha is below zero, around frame 101.
                                variableBank.effectAlpha = 1f - 0.02f * (variableBank.effectFrame - 50);
                                if (variableBank.effectAlpha < 0)
                                {
                                    variableBank.effectType = EffectType.None;
                                    variableBank.effectFrame = 0;
                                    ButtonLayer.Position = new Vector2(0, 0);
                                    // The end also clears ohMyGodShare and moves ButtonLayer back
                                    // to the origin, as Impossible does.
                                    variableBank.ohMyGodShare = false;
                                    // Counts from 10 to 199 can only award the 10-count
                                    // achievement (type 11). From 200 on, only the 200-count
                                    // achievement (type 12) is checked.
                                    if (variableBank.ohMyGodTimesAll >= 10 && variableBank.ohMyGodTimesAll < 200)
                                    {
                                        if (!variableBank.achi_ohmygod_10 && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500)
                                        {
                                            variableBank.achi_ohmygod_10 = true;
                                            variableBank.achievementType = 11;
                                            Popup(new AchievementScreen()
                                            {
                                                Scale = 0f,
                                                Origin = new Vector2(240f, 400f),
                                                Width = 480,
                                                Height = 800,
                                                Position = new Vector2(240f, 400f)
                                            }, new AEScaleEffect(TimeSpan.FromSeconds(0.2f), 1f), new NavigationParameter[0]);

                                        }
                                    }
                                    else if (variableBank.ohMyGodTimesAll >= 200 && !variableBank.achi_ohmygod_200 && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500)
                                    {
                                        variableBank.achi_ohmygod_200 = true;
                                        variableBank.achievementType = 12;
                                        Popup(new AchievementScreen()
                                        {
                                            Scale = 0f,
                                            Origin = new Vector2(240f, 400f),
                                            Width = 480,
                                            Height = 800,
                                            Position = new Vector2(240f, 400f)
                                        }, new AEScaleEffect(TimeSpan.FromSeconds(0.2f), 1f), new NavigationParameter[0]);

                                    }
                                }
                            }

                            // Falling coins keep spawning each call until the fade passes 0.5,
                            // about frame 75. Each coin starts at x between −10 and 490 and y
                            // between −300 and −50.
                            if (variableBank.effectAlpha > 0.5f)
                            {
                                coinFallingList.Add(new CoinFallingSprite(new Vector2(RandomFactory.ARandomB(-10, 490), RandomFactory.ARandomB(-300, -50)), coinTexture));
                            }
                        }
                        else {
                            // During the zoom (frames 1 to 4) the glow flips every call and one
                            // falling coin is added per call.
                            isMyGodLight = !isMyGodLight;
                            coinFallingList.Add(new CoinFallingSprite(new Vector2(RandomFactory.ARandomB(-10, 490), RandomFactory.ARandomB(-300, -50)), coinTexture));
                        }
                        //更新闪电
                        if (variableBank.effectFrame > 10 && electricEffectSpe != null)
                        {
                            // The bolts update only after frame 10. Null slots are skipped, so the
                            // array can be partly filled.
                            foreach (var item in electricEffectSpe)
                            {
                                if (item != null) {
                                    item.Update(elapsedTime, totalTime);
                                }
                            }
                        }
                        #endregion
                    } else {
                        variableBank.effectKeepTimeNow += elapsedTime.Milliseconds;
                    }
                    break;
                default:
                    break;
            }

            //刷新正在消失的jewel
            for (int i = disappearJewels.Count - 1; i >= 0; i--) {
                // Every loop below walks backwards, so removing the current item does not shift
                // the items still to be visited.
                RoundySprite rsTemp = disappearJewels[i];
                rsTemp.Update(elapsedTime, totalTime, variableBank);
                // A jewel leaves the list once its own Update marks it ready to be cleared.
                if (rsTemp.isReadyToBeClear) {
                    disappearJewels.Remove(rsTemp);
                }
            }

            //更新正在下落的金钱
            for (int i = coinFallingList.Count - 1; i >= 0; i--) {
                CoinFallingSprite cfsTemp = coinFallingList[i];
                // A falling coin leaves the list when its Update returns true.
                if (cfsTemp.Update(elapsedTime, totalTime)) {
                    coinFallingList.Remove(cfsTemp);
                }
            }

            //更新分数变色的精灵
            for (int i = Config.scoreSpriteList.Count - 1; i >= 0; i--)
            {
                ScoreSprite sTemp = Config.scoreSpriteList[i];
                // The returned distance decides removal: a score sprite is dropped once it is less
                // than 3 units away.
                float distance = sTemp.Update(elapsedTime);
                if (distance < 3)
                {
                    Config.scoreSpriteList.Remove(sTemp);
                }
            }

            //更新分数变色的精灵
            for (int i = Config.scoreTotalList.Count - 1; i >= 0; i--)
            {
                ScoreTotalSprite sTemp = Config.scoreTotalList[i];
                // Total-score sprites and bomb-coin sprites below are removed once the alpha they
                // return from Update is negative.
                float tAlpha = sTemp.Update(elapsedTime);
                if (tAlpha < 0)
                {
                    Config.scoreTotalList.Remove(sTemp);
                }
            }

            for (int i = Config.bompCoinList.Count - 1; i >= 0; i--)
            {
                BompCoinSprite bTemp = Config.bompCoinList[i];
                float tAlpha = bTemp.Update(elapsedTime);
                if (tAlpha < 0)
                {
                    Config.bompCoinList.Remove(bTemp);
                }
            }

            //更新爆炸特效
            for (int i = Config.psList.Count - 1; i >= 0; i--)
            {
                ParticleSystem sTemp = Config.psList[i];
                // This is where the particle systems added by the effects above are advanced; a
                // system is dropped when its Update returns false.
                if (!sTemp.Update(elapsedTime))
                {
                    Config.psList.Remove(sTemp);
                }
            }
            //更新投币
            for (int i = csList.Count - 1; i >= 0; i--)
            {
                CoinSprite sTemp = csList[i];
                sTemp.Update(elapsedTime, totalTime);
                // A coin sprite is removed once its Move animation reports complete.
                if (sTemp.Move.IsComplete)
                {
                    csList.Remove(sTemp);
                }
            }

            #region 分数变色
            // The pending bonus is taken off in large chunks while much remains and one point at a
            // time near the end. Example: 2500 goes to 2109 and then 1718 (391 each), then takes
            // 281 per call until it falls to 1000 or less.
            if (variableBank.bonusWillMinus > 0) {
                if (variableBank.bonusWillMinus > 2000)
                {
                    variableBank.scoreWillAddFrame = 1;
                    variableBank.bonusWillMinus -= 391;
                    variableBank.bonus -= 391;
                }
                else if (variableBank.bonusWillMinus > 1000)
                {
                    variableBank.scoreWillAddFrame = 1;
                    variableBank.bonusWillMinus -= 281;
                    variableBank.bonus -= 281;
                }
                else if (variableBank.bonusWillMinus > 300)
                {
                    variableBank.scoreWillAddFrame = 1;
                    variableBank.bonusWillMinus -= 91;
                    variableBank.bonus -= 91;
                }
                else if (variableBank.bonusWillMinus > 100)
                {
                    variableBank.scoreWillAddFrame = 1;
                    variableBank.bonusWillMinus -= 41;
                    variableBank.bonus -= 41;
                }
                else if (variableBank.bonusWillMinus > 20)
                {
                    // At this level the 21-point step resets the one-point delay, so the final
                    // countdown starts from a clean frame count; 21 to 100 drops straight to
                    // between 0 and 79.
                    variableBank.scoreWillAddFrameNow = 0;
                    variableBank.scoreWillAddFrame = 1;
                    variableBank.bonusWillMinus -= 21;
                    variableBank.bonus -= 21;
                }
                else
                {
                    // The final 20 points go one per step. Each step needs scoreWillAddFrameNow to
                    // exceed scoreWillAddFrame, which takes scoreWillAddFrame + 2 calls after the
                    // previous step. The bonus and score counters share these two fields.
                    if (variableBank.scoreWillAddFrameNow > variableBank.scoreWillAddFrame)
                    {
                        variableBank.scoreWillAddFrameNow = 0;
                        variableBank.bonusWillMinus -= 1;
                        variableBank.bonus -= 1;
                        // The gap widens as the remainder shrinks: 2 frames normally, then 5, 8,
                        // 15 and 40 when 4, 3, 2 and 1 points are left, so the last points tick
                        // slowly.
                        switch (variableBank.bonusWillMinus)
                        {
                            case 1:
                                variableBank.scoreWillAddFrame = 40;
                                break;
                            case 2:
                                variableBank.scoreWillAddFrame = 15;
                                break;
                            case 3:
                                variableBank.scoreWillAddFrame = 8;
                                break;
                            case 4:
                                variableBank.scoreWillAddFrame = 5;
                                break;
                            default:
                                variableBank.scoreWillAddFrame = 2;
                                break;
                        }
                    }
                    else
                    {
                        variableBank.scoreWillAddFrameNow += 1;
                    }
                }
                // The shown bonus is kept one below the real value and floored at 0. It is only
                // refreshed while a deduction is pending.
                variableBank.bonusShow = variableBank.bonus - 1;
                if (variableBank.bonusShow < 0) {
                    variableBank.bonusShow = 0;
                }
            }
            // The pending score is added with the same chunk-then-single pattern. Example: 150
            // adds 21 per call to reach 87, then 11 per call to reach 10, then single points.
            if (variableBank.scoreWillAdd > 0)
            {
                if (variableBank.scoreWillAdd > 2000)
                {
                    variableBank.scoreWillAddFrame = 1;
                    variableBank.scoreWillAdd -= 291;
                    variableBank.score += 291;
                }
                else if (variableBank.scoreWillAdd > 1000)
                {
                    variableBank.scoreWillAddFrame = 1;
                    variableBank.scoreWillAdd -= 181;
                    variableBank.score += 181;
                }
                else if (variableBank.scoreWillAdd > 300)
                {
                    variableBank.scoreWillAddFrame = 1;
                    variableBank.scoreWillAdd -= 61;
                    variableBank.score += 61;
                }
                else if (variableBank.scoreWillAdd > 100)
                {
                    variableBank.scoreWillAddFrame = 1;
                    variableBank.scoreWillAdd -= 21;
                    variableBank.score += 21;
                }
                else if (variableBank.scoreWillAdd > 20)
                {
                    variableBank.scoreWillAddFrameNow = 0;
                    variableBank.scoreWillAddFrame = 1;
                    variableBank.scoreWillAdd -= 11;
                    variableBank.score += 11;
                }
                else
                {
                    // When single points are being added, the gaps are 2 frames, then 3, 5, 8 and
                    // 15 for the last four points.
                    if (variableBank.scoreWillAddFrameNow > variableBank.scoreWillAddFrame)
                    {
                        variableBank.scoreWillAddFrameNow = 0;
                        variableBank.scoreWillAdd -= 1;
                        variableBank.score += 1;
                        switch (variableBank.scoreWillAdd)
                        {
                            case 1:
                                variableBank.scoreWillAddFrame = 15;
                                break;
                            case 2:
                                variableBank.scoreWillAddFrame = 8;
                                break;
                            case 3:
                                variableBank.scoreWillAddFrame = 5;
                                break;
                            case 4:
                                variableBank.scoreWillAddFrame = 3;
                                break;
                            default:
                                variableBank.scoreWillAddFrame = 2;
                                break;
                        }
                    }
                    else
                    {
                        variableBank.scoreWillAddFrameNow += 1;
                    }
                }
            }
            #endregion
            #region 更新下落的金钱
            //更新下落的金钱
            if (variableBank.coinsAdded > 0)
            {
                // No coin moves until coinWillAddFrameNow passes coinWillAddFrame. The 2-coin
                // branch does not reset coinWillAddFrameNow, so once the gate opens 2 coins move
                // every call while more than 20 remain.
                if (variableBank.coinWillAddFrameNow > variableBank.coinWillAddFrame)
                {
                    if (variableBank.coinsAdded > 20)
                    {
                        variableBank.coinWillAddFrame = 1;
                        // coins and historyCoins both rise, so the 10000-coin achievement below
                        // counts coins earned over time, not the current balance. Example:
                        // OhMyGod's 100 coins move 2 per call for 40 calls, leaving 20 for the
                        // single steps.
                        variableBank.coinsAdded -= 2;
                        variableBank.coins += 2;
                        variableBank.historyCoins += 2;
                    }
                    else
                    {
                        // Single coins reset the counter and then wait out coinWillAddFrame. With
                        // 6 to 19 coins left no case matches, so the previous gap (1 after the
                        // 2-coin branch) stays in force.
                        variableBank.coinWillAddFrameNow = 0;
                        variableBank.coinsAdded -= 1;
                        variableBank.coins += 1;
                        variableBank.historyCoins += 1;
                        switch (variableBank.coinsAdded) {
                            case 1:
                                variableBank.coinWillAddFrame = 15;
                                break;
                            case 2:
                                variableBank.coinWillAddFrame = 8;
                                break;
                            case 3:
                                variableBank.coinWillAddFrame = 5;
                                break;
                            case 4:
                                variableBank.coinWillAddFrame = 3;
                                break;
                            case 5:
                                variableBank.coinWillAddFrame = 2;
                                break;

                        }
                    }
                }
                else
                {
                    variableBank.coinWillAddFrameNow++;
                }

            }
            #endregion

            #region 有钱了
            // This check runs on every call, whatever the active effect. The flag stops it from
            // repeating once more than 10000 coins have been earned, outside a pause and with
            // targetClearedTime above 1500.
            if (!variableBank.achi_have_10000_coin && variableBank.state != GameState.Pause && variableBank.targetClearedTime > 1500 && variableBank.historyCoins > 10000)
            {
                variableBank.achi_have_10000_coin = true;
                variableBank.achievementType = 24;
                Popup(new AchievementScreen()
                {
                    Scale = 0f,
                    Origin = new Vector2(240f, 400f),
                    Width = 480,
                    Height = 800,
                    Position = new Vector2(240f, 400f)
                }, new AEScaleEffect(TimeSpan.FromSeconds(0.2f), 1f), new NavigationParameter[0]);

            }
            #endregion
        }

        /// <summary>
        /// Fills one slot of electricEffectSpe, which must already be allocated with index in
        /// range. It builds a Bézier lightning bolt from one flow of ten nodes stepping from
        /// startPosition toward endPosition.
        /// </summary>
        private void InitElectricEffectSpe(int index, Vector2 startPosition, Vector2 endPosition) {
            // The graphics device comes from Context cast to AEGame; the texture set is the
            // screen's electricPointTextures.
            electricEffectSpe[index] = new ElectricEffect((Context as AEGame).GraphicsDevice, electricPointTextures);
            electricEffectSpe[index].Density = 5;
            electricEffectSpe[index].EffectType = ElectricEffectType.Bezier;

            int nodeCount = 10;
            // The loop runs only once, so each bolt has a single flow.
            for (int i = 0; i < 1; i++)
            {
                //创建电弧
                ElectricFlow flow = electricEffectSpe[index].AddFlow(LifeSpan);
                //每条电弧创建几个节点
                Vector2 position = startPosition;
                for (int j = 0; j < nodeCount; j++)
                {
                    // The spread peaks mid-bolt and is zero at the ends: with ten nodes the centre
                    // is 4.5, so node 0 and node 9 get 0, node 2 gets 40, and nodes 4 and 5 get
                    // 80.
                    float range = ((nodeCount - 1.0f) / 2 - Math.Abs(j - (nodeCount - 1.0f) / 2)) * 20;  //节点离散范围
                    flow.AddNode(position, range,1.0f );
                    // Each step is one tenth of the span. The tenth node therefore sits at nine
                    // tenths of the way to endPosition, not on it.
                    position = position + (endPosition - startPosition) / (nodeCount);
                }
            }
        }
    }
}
