/*
 * Opens a fixed external channel link through Application.OpenURL.
 */
using UnityEngine;
public class TelegramURL : MonoBehaviour
{
   public void OpenTelegramChannel() => Application.OpenURL("https://t.me/example_channel");
}
