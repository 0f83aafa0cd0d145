/*
 * Chooses which axis leads when pages read both ways.
 */
namespace MainFrame.Model
{
    /// <summary>
    /// 双向阅读时的主方向
    /// </summary>
    public enum EnumPageMainDirection
    {
        Horizontal,
        Vertical
    }
}
