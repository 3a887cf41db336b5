using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turn over info company unit.
/// </summary>
public class TurnOverInfoCompanyUnit : MonoBehaviour {
	
    /// <summary>
    /// 会社ロゴの画像
    /// </summary>
    public Image imageLogo;

    /// <summary>
    /// 会社名テキス
    /// </summary>
    public Text textCompanyName;

    /// <summary>
    /// 新路線数のテキスト
    /// </summary>
    public Text textNewRoute;

    /// <summary>
    /// 総路線数のテキスト
    /// </summary>
    public Text textTotalRoute;
}
