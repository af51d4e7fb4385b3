/*
 * Aims and layers the two hand sprites under the player: RotateAim points both hands at the mouse,
 * adding 180 degrees when the player is mirrored. Each frame the hand on the facing side is drawn
 * over the other. Child 0 is the right hand and child 1 the left.
 */
using UnityEngine;

public class Hands : MonoBehaviour
{
    Camera cam;
    Transform hand_r, hand_l, player;
    public Animator anim;

    private void Start() {
        cam = FindAnyObjectByType<Camera>();
        player = transform.parent;
        hand_r = transform.GetChild(0);
        hand_l = transform.GetChild(1);
    }

    private void Update() 
    {
        CheckForOrder();
    }
    public void RotateAim()
    {
        // Angle from the hands to the mouse in world space; a difference of (-1, 1) gives 135
        // degrees.
        Vector3 difference = cam.ScreenToWorldPoint(Input.mousePosition) - transform.position;
        float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;

        if(player.localScale.x > 0f)
        {
            hand_r.transform.rotation = Quaternion.Euler(0.0f, 0.0f, rotationZ);
            hand_l.transform.rotation = Quaternion.Euler(0.0f, 0.0f, rotationZ);
        }
        else if(player.localScale.x < 0f)
        {
            // A negative x scale mirrors the sprites, so the angle is turned half a turn to point
            // the same way; at scale 0 nothing changes.
            hand_r.transform.rotation = Quaternion.Euler(0.0f, 0.0f, rotationZ + 180);
            hand_l.transform.rotation = Quaternion.Euler(0.0f, 0.0f, rotationZ + 180);
        }
    }

    private void CheckForOrder()
    {
        if(player.localScale.x > 0f)
        {
            hand_r.GetComponent<SpriteRenderer>().sortingOrder = 2;
            hand_l.GetComponent<SpriteRenderer>().sortingOrder = 0;
        }
        else if (player.localScale.x < 0f)
        {
            hand_r.GetComponent<SpriteRenderer>().sortingOrder = 0;
            hand_l.GetComponent<SpriteRenderer>().sortingOrder = 2;
        }
    }

    public void AnimatorSetBool(string parameter, bool state)
    {
        hand_r.GetComponent<Animator>().SetBool(parameter, state);
        hand_l.GetComponent<Animator>().SetBool(parameter, state);
    }
}
