/*
 * Monologue trigger for the workbench. When the monologue starts, it caches the camera, the
 * tutorial and related objects. When it ends, it points the camera at the Workbench for two
 * seconds and then hands it back to the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trigger_workbench : Trigger_showMonologue
{

    protected MainCam cam;
    protected Controller controller;
    protected Weapon weapon;
    protected NarrativeTutorial narrativeTutorial;



    private void Start()
    {
        
    }

    public override void OnStartMonologue()
    {
        weapon = FindAnyObjectByType<HotBar>().weaponInHands;
        cam = FindAnyObjectByType<MainCam>();
        
        controller = FindAnyObjectByType<Controller>();
        narrativeTutorial = FindAnyObjectByType<NarrativeTutorial>();
    }
    public override void OnEndMonologue()
    {
        StartCoroutine(LookAtBench());
    }

    private IEnumerator LookAtBench()
    {
        // inNarrative stops Weapon.Aim and DefaultPos from overriding the camera during the pan.
        narrativeTutorial.inNarrative = true;
        cam.isFollowingPlayer = false;
        cam.target = FindAnyObjectByType<Workbench>().transform.position;

        yield return new WaitForSeconds(2);
        narrativeTutorial.inNarrative = false;
        cam.isFollowingPlayer = true;

    }

}
