namespace MelraRel.PopStar
{
	public enum EffectType
	{
		/// <summary>
		/// Members count up from 0, so inserting one renumbers those after it.
		/// </summary>
		Nice = 0,//妙极
		Excellent,//超赞
		Perfect,//完美
		Impossible,//出色
		OhMyGod,//不可能
		None,//无
	}
}
