/*
 * Two browsing directions, told apart only by number.
 */
namespace MainFrame.Model
{
    /// <summary>
    /// 正文浏览方向
    /// </summary>
    public enum EnumDirection
    {
        Direction_01,
        Direction_02
    }
}
