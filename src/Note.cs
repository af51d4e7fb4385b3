/*
 * Interacting shows this note's text, looked up by title, in the NoteHUD, unless a note is already
 * open there.
 */
using UnityEngine;

public class Note : Interactable
{
   public string title = "leave";
   public Sprite noteSprite;
   private NoteHUD noteHUD;

   public override void OnInteract()
   {
      string note = Language.getLanguageNoteData(title);
      if (!noteHUD) noteHUD = FindAnyObjectByType<NoteHUD>();
      if (!noteHUD.isOpened) noteHUD.OpenNote(note, noteSprite);
   }
}
