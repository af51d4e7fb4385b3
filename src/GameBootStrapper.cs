/*
 * Component that holds a PlayerStats asset set in the Inspector, plus private fields typed for
 * gameplay components such as Controller, Health and Inventory.
 */
using DG.Tweening.Core.Easing;
using UnityEngine;

public class GameBootStrapper : MonoBehaviour
{
    [SerializeField] private PlayerStats playerStats;

    private Controller controller;
    private Health health;
    private Inventory inventory;
    private BenchManager benchManager;
    private Fade fade;
    private HotBar hotBar;
    private Matches matches;
    private MenuPause menuPause;
    private NarrativeTutorial narrativeTutorial;
    private Trigger_revolver trigger_Revolver;
}
