using UnityEngine;

/// <summary>
/// Эта скрипт приклепляется к камере скрипта отвевающего за привьюшки и поворота.
/// Данный скрипт подстраивает вьюпорт под размер ограничивающих вью префабов
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof (Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    /// <summary>
    /// Source camera the viewport will mimic.
    /// </summary>
    public Camera sourceCamera;

    /// <summary>
    /// Реперная точка для левого верхнего угла вьюпорта (должна быть на 1 уровень вложеннее в иерархии, чем вьюпорт).
    /// </summary>
    public Transform topLeft;

    /// <summary>
    /// Реперная точка для правого нижнего угла вьюпорта (должна быть на 1 уровень вложеннее в иерархии, чем вьюпорт).
    /// </summary>
    public Transform bottomRight;

    /// <summary>
    /// The size the camera should be at when both anchors are at their maximum
    /// </summary>
    public float fullSize = 1.3f;

    // Cached and saved values
    Camera mCam;

    /// <summary>
    /// Caches the camera and falls back to the main camera when no source camera is assigned.
    /// </summary>
    void Start()
    {
        mCam = camera;
        if (sourceCamera == null)
            sourceCamera = Camera.main;
    }

    /// <summary>
    /// Runs in LateUpdate so the markers have their final positions for this frame before they are
    /// measured.
    /// </summary>
    void LateUpdate()
    {
        // If both widgets are present, update the camera's rectangle
        if (topLeft != null && bottomRight != null)
        {
            // Вычисляем экранные координаты углов вьюпорта
            Vector3 v0 = sourceCamera.WorldToScreenPoint(topLeft.position);
            // Screen y grows upward, so the bottom marker gives the rect's y. On a 1000x500
            // screen, with corners at (100,400) and (500,100), the rect is (0.1, 0.2, 0.4, 0.6)
            // and orthoSize is 1.3*0.6 = 0.78.
            Vector3 v1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

            // Теперь вычисляем rect данного вьюпорта
            Rect rect = new Rect(v0.x / Screen.width, v1.y / Screen.height,
                        (v1.x - v0.x) / Screen.width, (v0.y - v1.y) / Screen.height);

            // Вычисляем размер ортогональной камеры (по вертикали)
            float orthoSize = fullSize*rect.height;
            
            // Если прямоугольник района изменился, что установить
            if (rect != mCam.rect) mCam.rect = rect;

            // Если размер изменился
            if (mCam.orthographicSize != orthoSize)
                mCam.orthographicSize = orthoSize;
        }
    }
}
