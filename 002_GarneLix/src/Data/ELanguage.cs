/*
 * Lists the interface-text keys; each member's integer is its position counting from 0, so
 * inserting one shifts every member after it.
 */
namespace GarneLix.Data
{
    /// <summary>
    /// 界面文本的编号（FI.GetTransLanguage 的键）
    /// </summary>
    public enum ELanguage
    {
        BASE_None,
        BASE_BigID,
        ATime_NotTime,
        DIR_Tip,
        RootKey02,
        UpdateError,
        UpdateNot01,
        UpdateNot02,
        UpdateNot03,
        UpdateReturn,
        UpdateStart,
    }
}
