/*
 * Runs the main menu: hover and click sounds, quitting, and two panels, options and bug report,
 * that slide along Y. Opening either panel first closes the other, and Escape closes whichever one
 * is open.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu_Manager : MonoBehaviour
{
   public AudioSource audioSource_buttons;
   public AudioSource audioSource_music;
   public AudioClip[] audioClips;

   public AudioMixer audioMixer;
   public Slider[] sliders;
   public Toggle[] toggles;
   public Transform optionsElements;
   public Transform bugReportElements;
   public float optionsElements_speed;
   public bool optionsAreOpened;
   private bool bugReportIsOpened;

   void Start()
   {
      // Both panels start at y -1600, the same position the closing tweens move them back to.
      optionsElements.position = new Vector2(optionsElements.transform.position.x, -1600);
      bugReportElements.position = new Vector2(optionsElements.transform.position.x, -1600);

      Cursor.lockState = CursorLockMode.None;
      Cursor.visible = true;
   }
   void Update()
   {
      if (optionsAreOpened && Input.GetKeyDown(KeyCode.Escape))
      {
         OpenOptions();
      }
      if (bugReportIsOpened && Input.GetKeyDown(KeyCode.Escape))
      {
         OpenBugReport();
      }
   }

   public void Hover()
   {
      audioSource_buttons.PlayOneShot(audioClips[0]);
   }
   public void Click()
   {
      audioSource_buttons.PlayOneShot(audioClips[1]);
   }
   public void OpenOptions()
   {
      // The two toggles call each other to close the other panel. Each guard checks the other
      // panel's flag, so the recursion stops after one step.
      if (bugReportIsOpened) OpenBugReport();

      optionsAreOpened = !optionsAreOpened;

      if (optionsAreOpened)
      {
         // SetUpdate(true) lets the tween run even while Time.timeScale is 0.
         optionsElements.DOLocalMoveY(60, optionsElements_speed).SetUpdate(true);
      }
      else
      {
         optionsElements.DOLocalMoveY(-1600, optionsElements_speed).SetUpdate(true);
      }
   }
   public void OpenBugReport()
   {
      if (optionsAreOpened) OpenOptions();

      bugReportIsOpened = !bugReportIsOpened;

      if (bugReportIsOpened)
      {
         bugReportElements.DOLocalMoveY(-140, optionsElements_speed).SetUpdate(true);
      }
      else
      {
         bugReportElements.DOLocalMoveY(-1600, optionsElements_speed).SetUpdate(true);
      }
   }
   public void ExitGame()
   {
      Application.Quit();
   }
}
