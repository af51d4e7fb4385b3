/*
 * Moves every sprite in the public srs list to the named sorting layer; LayerTrigger calls this.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldObject : MonoBehaviour
{
    public List<SpriteRenderer> srs;

    private void Start()
    {
    }

    public void ChangeLayer(string layer)
    {
        foreach (SpriteRenderer sr in srs)
        {
            sr.sortingLayerName = layer;
        }
    }
}
