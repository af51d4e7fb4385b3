/*
 * A persistent follow camera. In FixedUpdate it aims half a unit above the Controller while
 * isFollowingPlayer is set, and otherwise at the target set from outside. It eases its position
 * toward that target and its orthographicSize toward sizeToZoom. The shake methods move it in
 * random DOTween steps, either a fixed number of times or until a time budget runs out, and the
 * follow easing pulls it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MainCam : MonoBehaviour
{
    public bool isFollowingPlayer = true;
    public Vector2 target;
    public float speed;
    public float defaultSpeed;
    public float aimSpeed;
    public float speed_zoom;
    public float sizeToZoom;
    protected float shakeTimer;
    Camera cam;

    DemoLevelTransfer demoLevelTransfer;

    private void Start()
    {

    }

    void Awake(){
        if (FindObjectsOfType<MainCam>().Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
        cam = GetComponent<Camera>();
        speed = defaultSpeed;
    }

    private void FixedUpdate()
    {
        if (isFollowingPlayer)
        {
            target = FindAnyObjectByType<Controller>().transform.position;
            target = new Vector2(target.x, target.y + 0.5f);
        }
        Move();
        if (cam.orthographicSize != sizeToZoom)
        {
            Zoom();
        }
    }

    void Move()
    {
        Vector3 actualTarget = new Vector3(target.x, target.y, -10);
        // Each step covers a fixed fraction of the remaining gap: speed 5 with a 0.02 s fixed step
        // closes 10% per step. z stays pinned at -10.
        transform.position = Vector3.Lerp(transform.position, actualTarget, Time.deltaTime * speed);
    }

    void Zoom()
    {
        cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, sizeToZoom, Time.deltaTime * speed_zoom);
    }

    [ContextMenu("ShakeIt")]
    void TestShake()
    {
        ShakeCamera(0.2f, 0.2f, 1, 0.001f);
    }

    public void ShakeCameraInTime(float duration, float speed, float time, float speedOfCamera)
    {
        shakeTimer = 0;
        StartCoroutine(ShakeCycleInTime(duration, speed, time, speedOfCamera));
    }

    public IEnumerator ShakeCycleInTime(float duration, float speed, float time, float speedOfCamera)
    {
        // Each step offsets x and y by up to ±duration, tweened over speedOfCamera, then waits
        // speed seconds; a time of 1 with a speed of 0.25 gives four steps.
        Vector3 rand = new Vector3(Random.Range(-duration, duration), Random.Range(-duration, duration), 0);
        transform.DOMove(transform.position + rand, speedOfCamera);
        time -= speed;
        yield return new WaitForSeconds(speed);
        if (time > 0)
        {
            StartCoroutine(ShakeCycleInTime(duration, speed, time, speedOfCamera));
        }
    }

    public void ShakeCamera(float duration, float speed, int times, float speedOfCamera)
    {
        shakeTimer = 0;
        StartCoroutine(ShakeCycle(duration, speed, times, speedOfCamera));
    }

    public IEnumerator ShakeCycle(float duration, float speed, float times, float speedOfCamera)
    {
        Vector3 rand = new Vector3(Random.Range(-duration, duration), Random.Range(-duration, duration), 0);
        transform.DOMove(transform.position + rand, speedOfCamera);
        // The count is held as a float; TestShake passes 1, which gives a single step.
        times -= 1;
        yield return new WaitForSeconds(speed);
        if (times > 0)
        {
            StartCoroutine(ShakeCycle(duration, speed, times, speedOfCamera));
        }
    }
}
