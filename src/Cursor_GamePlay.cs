/*
 * A persistent in-world cursor that moves by mouse deltas rather than by the system pointer. Each
 * frame the mouse axes, scaled by SettingsManager.CurrentSensitivity / 3, shift its position, and
 * the result is clamped to the current camera's orthographic view. FadeIn and FadeOut cross-fade
 * the aim sprite and the no-aim sprite.
 */
using UnityEngine;
using DG.Tweening;

public class Cursor_GamePlay : MonoBehaviour
{
    void Awake()
    {
        if (FindObjectsOfType<Cursor_GamePlay>().Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The camera is looked up again whenever the reference compares equal to null.
        if (cam == null)
        {
            cam = FindAnyObjectByType<Camera>();
        }

        Vector2 delta = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")) * SettingsManager.CurrentSensitivity / 3;
        transform.position = ClampPositionToCameraView((Vector2)transform.position + delta);
    }

    /// <summary>
    /// The bounds come from orthographicSize and aspect. Size 5 at 16:9 gives a view 10 units high
    /// and about 17.8 wide, so the cursor stays within about 8.9 units horizontally and 5
    /// vertically of the camera.
    /// </summary>
    Vector2 ClampPositionToCameraView(Vector2 targetPosition)
    {
        // Получаем размеры обзора камеры в мировых единицах
        float screenHeight = 2f * cam.orthographicSize;
        float screenWidth = screenHeight * cam.aspect;
 
        // Вычисляем границы обзора камеры в мировых координатах
        Vector2 minCameraBounds = (Vector2)cam.transform.position - new Vector2(screenWidth / 2f, screenHeight / 2f);
        Vector2 maxCameraBounds = (Vector2)cam.transform.position + new Vector2(screenWidth / 2f, screenHeight / 2f);
 
        // Ограничиваем позицию объекта внутри обзора камеры
        targetPosition.x = Mathf.Clamp(targetPosition.x, minCameraBounds.x, maxCameraBounds.x);
        targetPosition.y = Mathf.Clamp(targetPosition.y, minCameraBounds.y, maxCameraBounds.y);
 
        return targetPosition;
    }

    public Camera cam;
    public SpriteRenderer sr_aim;
    public SpriteRenderer sr_noAim;
    public float fadeSpeed;

    public void FadeIn(){
        sr_aim.DOFade(1, fadeSpeed);
        sr_noAim.DOFade(0, fadeSpeed);
    }

    public void FadeOut(){
        sr_aim.DOFade(0, fadeSpeed);
        sr_noAim.DOFade(1, fadeSpeed);
    }
}
