/*
 * Shrinks the view on tall screens and moves the camera with DOTween so it sits followOffsetY
 * above a hit block.
 */
using UnityEngine;
using DG.Tweening;

public class CameraController : MonoBehaviour
{
	public float followDuration;
	public float followOffsetY;

	void Awake ()
	{
		if((float)Screen.height/Screen.width > 1.8777778f){
			Camera.main.orthographicSize = 6.0f;
		}
	}
	public void Follow (float blockPosY) {
		Camera.main.transform.DOMove(new Vector3(0, blockPosY+followOffsetY, -10), followDuration);
	}
}
