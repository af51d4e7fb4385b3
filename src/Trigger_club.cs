/*
 * Tutorial step for the club. StartMonologue freezes the player and the given weapon and prints a
 * monologue, passing EndMonologue as the callback. EndMonologue pans the camera to the boxes for
 * 1.5 s, then restores control and shows a subtitle. StartMonologue must run first, because it
 * fills the fields the later steps use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trigger_club : MonoBehaviour
{

    public string boxesPath = "monologue/boxes";
    NarrativeTutorial narrativeTutorial;
    MainCam mainCam;
    Controller controller;
    Weapon club;
    public Transform boxesTransform;



    public void StartMonologue(Weapon _club)
    {
        club = _club;
        controller = FindAnyObjectByType<Controller>();
        controller.FullStop();
        controller.enabled = false;
        club.enabled = false;
        narrativeTutorial = FindAnyObjectByType<NarrativeTutorial>();
        narrativeTutorial.StartTextPrint(boxesPath, EndMonologue);
        narrativeTutorial.inNarrative = true;
    }



    public void EndMonologue()
    {
        // The pan coroutine runs on the NarrativeTutorial component rather than on this one.
        narrativeTutorial.StartCoroutine(SpotBoxes());
    }

    private IEnumerator SpotBoxes()
    {
        mainCam = FindAnyObjectByType<MainCam>();
        mainCam.isFollowingPlayer = false;

        mainCam.target = boxesTransform.position;

        yield return new WaitForSeconds(1.5f);
        controller.enabled = true;
        club.enabled = true;
        mainCam.isFollowingPlayer = true;
        narrativeTutorial.inNarrative = false;

        StartCoroutine(narrativeTutorial.SubtitlesShow("aimfire", 10f));
    }
}
