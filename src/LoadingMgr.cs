/*
 * Animates a loading screen: a circle turning at 240 degrees per second, a date label built from
 * TurnNum, and a bar whose fill setProgress sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingMgr : MonoBehaviour
{
	public Transform tr_circle;
    public GameObject imageLoadingFrame;

	public Text textMessage;
	public Mask maskLoading;

	public RectTransform rectTr_mark;
	public RectTransform rectTr_loading;

	private float speed;
	private float rot;
	private float mask_width;
	private float screen_width;

	void Awake()
	{
		rot = 0f;
		speed = 240f;
		screen_width = Screen.width;
		mask_width = maskLoading.rectTransform.sizeDelta.x;
	}

	void Update ()
	{
		rot -= speed * Time.deltaTime;

        // Wraps the angle back to 360 once it reaches 0.
        if(rot <= 0)
        {
            rot = 360f;
        }

		tr_circle.rotation = Quaternion.Euler(0f, 0f, rot);
		// Turn 25 shows "1962.2": 25 / 12 = 2 added to 1960, and 25 % 12 + 1 = 2.
		textMessage.text = (SceneLoader.gl.TurnNum / 12 + 1960) + "." + (SceneLoader.gl.TurnNum % 12 + 1);
	}

	public void setProgress(float progress)
	{
		if (progress == 0f)
		{
            imageLoadingFrame.SetActive(true);
		}
        
		rectTr_mark.Translate (new Vector3( screen_width / 21f , 0f , 0f));
		// The mark sits at the bar's left edge plus the filled width, less 3. With a 600-wide mask
		// and progress 0.5, both the offset and the mask width are 300.
		rectTr_mark.localPosition = new Vector3(rectTr_loading.localPosition.x - rectTr_loading.sizeDelta.x / 2f + mask_width * progress - 3f, rectTr_mark.localPosition.y, 0f);
		maskLoading.rectTransform.sizeDelta = new Vector2 (mask_width * progress, maskLoading.rectTransform.sizeDelta.y);
		rectTr_loading.localPosition = Vector3.zero;
	}
}
