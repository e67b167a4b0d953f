/*
 * Gives SShop a lang helper that returns the id's decimal digits, so 42 gives "42".
 */
namespace garneLix.WindowAVG {
	public partial class SShop {
		/// <summary>
		/// 编号字符串（混淆器留下的编号，原文不可得）：只返回编号本身
		/// </summary>
		private string lang(int id) {
			return id.ToString();
		}
	}
}
