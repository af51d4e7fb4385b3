/*
 * Base for usable world objects. A trigger tagged "Inventory" toggles the animator's isOutlined
 * flag, ShowText shows the prompt and sets canBeInteracted for subclasses, and OnInteract is the
 * point to override.
 */
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public GameObject text_interaction;
    protected bool canBeInteracted;
    public Animator anim;

    // Update is called once per frame
    protected virtual void Update()
    {
    }

    private void OnTriggerEnter2D(Collider2D hit)
    {
        // anim is optional; without it the outline is skipped.
        if(hit.tag == "Inventory" && anim){
            anim.SetBool("isOutlined", true);
        }
    }

    private void OnTriggerExit2D(Collider2D hit)
    {
        if(hit.tag == "Inventory" && anim){
            anim.SetBool("isOutlined", false);
        }
    }

    public void ShowText(bool state)
    {
        text_interaction.SetActive(state);
        canBeInteracted = state;
    }

    public virtual void OnInteract(){

    }

}
