/*
 * Scrolls a credits panel upward in steps until its bottom edge reaches the visible area, then
 * stops. Start measures the layer height, sets the version label and starts the scrolling
 * coroutine. Close plays a sound and destroys the whole object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Credits : MonoBehaviour {

	public GameObject scrollView;

	public GameObject scrolling_layer;

	public Text textVersion;

    Vector3 begin_drag_position;
    float endingLength;
    bool isScroll;
    float screenSizeHeight;
    float scrollUpSpeed = 3.0f;

    void Start() {
        screenSizeHeight = 616.0f;
        endingLength = scrolling_layer.GetComponent<RectTransform>().rect.height;
        textVersion.text = "V1.4.5 free";
        StartScroll();
    }

    void StartScroll() {
        isScroll = true;
        scrollView.SetActive(true);
        StartCoroutine(ScrollingView());
    }

    IEnumerator ScrollingView() {
        while (isScroll) {
            yield return new WaitForSeconds(0.02f);
            // The layer moves 3 units every 0.02 s while y is below its height minus the visible
            // 616; a 1616-unit layer stops once y reaches 1000, after 334 steps.
            if (scrolling_layer.GetComponent<RectTransform>().anchoredPosition.y < endingLength - screenSizeHeight) {
                scrolling_layer.GetComponent<RectTransform>().anchoredPosition = new Vector3(scrolling_layer.GetComponent<RectTransform>().anchoredPosition.x, scrolling_layer.GetComponent<RectTransform>().anchoredPosition.y + scrollUpSpeed, 0);
            } else {
                isScroll = false;
            }
        }
    }

    public void Close() {
		SceneLoader.gl.PlaySound_ClosingPage ();

        StopCoroutine("ScrollingView");
        Destroy(this.gameObject);
    }
}
