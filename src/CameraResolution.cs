using UnityEngine;

public class CameraResolution : MonoBehaviour
{
    private float targetAspect = 16.0f / 9.0f;
    private float windowAspect;
    private float scaleHeight;
    private Camera camera;

    void Start ()
    {
        windowAspect = (float)Screen.width / (float)Screen.height;
        scaleHeight = windowAspect / targetAspect;
        camera = GetComponent<Camera> ();
        AdjustCamera ();
    }

    private void AdjustCamera ()
    {
		// 高さ方向で十分であれば上下に黒帯を表示
        if (scaleHeight < 1.0f) {
            Rect rect = camera.rect;
            rect.width = 1.0f;
            rect.height = scaleHeight;
            rect.x = 0.0f;
            rect.y = (1.0f - scaleHeight) / 2.0f;
            camera.rect = rect;
		//  幅方向も確認
		} else {
			float scaleWidth = 1.0f / scaleHeight;
			Rect rect = camera.rect;
			rect.width = scaleWidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scaleWidth) / 2.0f;
			rect.y = 0.0f;
			camera.rect = rect;
		}
    }

    void Update ()
    {
        #if UNITY_EDITOR
        AdjustCamera ();
        #endif
    }
}
