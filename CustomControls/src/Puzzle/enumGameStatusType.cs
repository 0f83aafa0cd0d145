/*
 * Lists the puzzle game states; WAIT is 0 and the default.
 */
namespace CustomControls.Puzzle
{
    /// <summary>
    /// 拼图的游戏状态类型
    /// </summary>
    public enum enumGameStatusType
    {
        WAIT,
        PLAY,
        NEXT,
        PAUSE,
        EXIT
    } ;
}
