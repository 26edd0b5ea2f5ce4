/*
 * Log operation kinds: Update is 0, Add is 1 and Delete is 2.
 */
namespace VELBEVEX
{
    /// <summary>
    /// ログの操作種別
    /// </summary>
    public enum LogOperation
    {
        Update = 0,
        Add = 1,
        Delete = 2,
    }
}
