/*
 * While a collider tagged Player or Zombie is inside this trigger, the parent WorldObject's
 * sprites use the Objects_up sorting layer; when one leaves, they go back to Objects.
 */
using UnityEngine;

public class LayerTrigger : MonoBehaviour
{
    WorldObject obj;

    private void Start()
    {
        obj = transform.parent.GetComponent<WorldObject>();
    }

    private void OnTriggerEnter2D(Collider2D hit)
    {
        if(hit.gameObject.tag == "Player" || hit.gameObject.tag == "Zombie")
        {
            obj.ChangeLayer("Objects_up");
        }
    }

    private void OnTriggerExit2D(Collider2D hit)
    {
        if (hit.gameObject.tag == "Player" || hit.gameObject.tag == "Zombie")
        {
            obj.ChangeLayer("Objects");
        }
    }
}
