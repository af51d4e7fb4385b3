/*
 * Sets sprite sorting order from world height once, at Start, so lower objects draw in front.
 * Child sprites get an extra offset so they draw over their parent.
 */
using UnityEngine;

public class LayerChanger : MonoBehaviour
{
    SpriteRenderer sr;
    public int generalOffset = 0;
    public int childOffset = 50;

    private void Start()
    {
        // Examples: y = 1.5 gives order -150, and y = -2 gives order 200.
        int currentOrder = Mathf.RoundToInt(-transform.position.y * 100);
        if (GetComponent<SpriteRenderer>())
        {
            sr = GetComponent<SpriteRenderer>();
            sr.sortingOrder = currentOrder + generalOffset;
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<SpriteRenderer>())
            {
                transform.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = currentOrder + childOffset + generalOffset;
            }
        }
    }
}
