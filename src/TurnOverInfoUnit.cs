using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turn over info unit.
/// </summary>
public class TurnOverInfoUnit : MonoBehaviour {

	/// <summary>
	/// アイコンの画像
	/// </summary>
	public Image imageIcon;

	/// <summary>
	/// 表示するメッセージ
	/// </summary>
	public Text textMessage;

	/// <summary>
	/// おまけメッセージ
	/// </summary>
	public Text textAddMessage;
}
