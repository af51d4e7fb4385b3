/*
 * Moves the object each frame toward a point offset from initialPosition in the opposite direction
 * to the mouse's place on screen, easing toward it rather than jumping.
 */
using UnityEngine;

public class Background_follow : MonoBehaviour
{
   public float speed;
   public Camera mainCamera;
   public Vector3 initialPosition;
   public float backgroundSpeed = 0.01f;
   public Vector2 maxOffset = new Vector2(0.5f, 0.5f);
   void Start()
   {
   }

   void Update()
   {
      Vector2 mousePos = new Vector2(
         Input.mousePosition.x / Screen.width,
         Input.mousePosition.y / Screen.height
     );

      Vector2 targetOffset = new Vector2(
         -(mousePos.x * 2 - 1),
         -(mousePos.y * 2 - 1)
     );

      // At the top-right corner the mouse gives (-1,-1), which is clamped to length 1 as about
      // (-0.71,-0.71) and then scaled per axis by maxOffset, to about (-0.35,-0.35) with the
      // default.
      targetOffset = Vector2.ClampMagnitude(targetOffset, 1f) * maxOffset;

      Vector3 targetPosition = initialPosition + new Vector3(targetOffset.x, targetOffset.y, 0) * backgroundSpeed;
      // Lerp by deltaTime*speed closes that fraction of the remaining gap each frame, so the
      // motion slows as it nears the target.
      transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * speed);
   }
   public void UpdateInitialPosition()
   {
      transform.localPosition = Vector2.zero;
      initialPosition = transform.localPosition;
   }
}
