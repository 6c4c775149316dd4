/*
 * Each frame, sets this camera's viewport rectangle to the screen area between two world-space
 * marker transforms, as seen by a source camera, and scales its orthographic size to match.
 * Without both markers assigned the camera is left unchanged.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1.0f;

    private Camera mCam;

    void Start ()
    {
        mCam = GetComponent<Camera>();

        if (sourceCamera == null)
        {
            // With no source camera assigned, the scene's main camera is used.
            sourceCamera = Camera.main;
        }
    }

    void LateUpdate ()
    {
        if (topLeft != null && bottomRight != null)
        {
            Vector3 sourcePoint1 = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 sourcePoint2 = sourceCamera.WorldToScreenPoint(bottomRight.position);

            // Screen points have their origin at bottom-left, so the lower marker gives the rect's
            // y. With a 1000x1000 screen, top-left at (100,500) and bottom-right at (300,200), the
            // rect is x 0.1, y 0.2, width 0.2, height 0.3.
            Rect sourceRect = new Rect(sourcePoint1.x / Screen.width,
                sourcePoint2.y / Screen.height,
                (sourcePoint2.x - sourcePoint1.x) / Screen.width,
                (sourcePoint1.y - sourcePoint2.y) / Screen.height);

            // Scaling by the rect's height keeps world units the same size on screen; with height
            // 0.3 and fullSize 1, the size is 0.3.
            float sourceSize = fullSize * sourceRect.height;

            // Values are only assigned when they differ from the current ones.
            if (sourceRect != mCam.rect) 
            {
                mCam.rect = sourceRect;
            }
            
            if (mCam.orthographicSize != sourceSize) 
            {
                mCam.orthographicSize = sourceSize;
            }
        }
    }
}
