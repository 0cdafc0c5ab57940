namespace MelraRel.PopStar
{
    /// <summary>
    /// Every member has an explicit value, so reordering them leaves each number unchanged.
    /// </summary>
    public enum GameState
    {
        LevelClear = 0,		//　单节目通关
        Start=1,//　开始
        Idle=2,//　空闲　 
        Playing=3,//　玩曯中　 
        ShowAnime=4,//　显示动画 
        Pause=5,//　暂停中　 
        ToSaveMe=6,
        Undo = 7,       //回滚
        GameOver=8,
        Roll=9,
        None=10,
        Paused=11,
        Animation=12
    }
}
