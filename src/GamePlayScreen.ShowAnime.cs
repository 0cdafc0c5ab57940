using System;
using MelraRel.Android.GameFramework.UI;

namespace MelraRel.PopStar
{
	public partial class GamePlayScreen : GameScreen
	{
		/// <summary>
		/// 第 50 / 100 关的动画: 关卡地图 (StepScreen) 在上面播放救出 Roundy 的动画,
		/// 棋盘这边继续刷新还在进行的宝石、特效、分数和金币, 动画结束后由 playanime_handleContinue 进入下一关
		/// </summary>
		private void handleShowAnimeUpdate(TimeSpan elapsedTime, TimeSpan totalTime)
		{
			foreach(RoundySprite jew in jewels_)
			{
				if(jew != null)
				{
					jew.Update(elapsedTime, totalTime, variableBank);
				}
			}
			// The order matches the Playing state: sprites first, then handleUpdate, then the
			// shake offsets.
			handleUpdate(elapsedTime, totalTime);
			setEffectPos();
		}
	}
}
