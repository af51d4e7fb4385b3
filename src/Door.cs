/*
 * Toggles a door between open and closed on each interaction, swapping its sprite and sound and
 * switching its collider and NavMesh obstacle. It starts closed, because isOpened defaults to
 * false, so the first interaction opens it.
 */
using UnityEngine;

public class Door : Interactable
{
   protected SpriteRenderer sr;
   protected AudioSource audioSource;
   protected BoxCollider2D collider_;
   public Sprite sprite_open;
   public Sprite sprite_close;
   public UnityEngine.AI.NavMeshObstacle navMeshObstacle;
   public AudioClip sound_open;
   public AudioClip sound_close;

   private bool isOpened;

   void Start()
   {
      sr = GetComponent<SpriteRenderer>();
      audioSource = GetComponent<AudioSource>();
      collider_ = GetComponent<BoxCollider2D>();
   }

   public override void OnInteract()
   {
      isOpened = !isOpened;
      if (isOpened)
      {
         sr.sprite = sprite_open;
         audioSource.PlayOneShot(sound_open);
         // With the collider and obstacle off, the player and navmesh agents can pass through;
         // both come back on when the door closes.
         collider_.enabled = false;
         navMeshObstacle.enabled = false;
      }
      else
      {
         sr.sprite = sprite_close;
         audioSource.PlayOneShot(sound_close);
         collider_.enabled = true;
         navMeshObstacle.enabled = true;
      }
   }
}
