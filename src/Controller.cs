/*
 * Drives the player each physics step from raw Horizontal and Vertical input, setting the parent
 * Rigidbody2D velocity and the walk animation on the body and both hand animators. Each frame it
 * flips the sprite toward the movement or, while Fire2 is held, toward the gameplay cursor. It
 * also sets sorting order from the y position so the body and hands layer against the scene.
 * RotatePlayer reads hor and ver as last written by Movement, and the speed RotatePlayer picks is
 * what the next Movement uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class Controller : MonoBehaviour 
{
    private Rigidbody2D rb;
    private Animator anim;
    private SpriteRenderer sr;
    private Camera cam;
    private Cursor_GamePlay cursor;

    [Header("Hands")]
    public Transform hands_l;
    public Transform hands_r;
    public Transform hands;

    [Header("Movement")]
    public float speed;
    public float speed_walk;
    public float speed_run;
    public float speed_backwards;
    [HideInInspector] public float hor;
    [HideInInspector] public float ver;
    protected Vector2 vectorMov;

    [Header("Audio")]
    public List<AudioClip> audioClips_step;
    private AudioSource audioSource_step;
    [HideInInspector] public bool footstepSound;

    [Header("HUD")]
    public TMPro.TextMeshProUGUI textInScene;

    [Header("Other")]
    private DemoLevelTransfer demoLevelTransfer;

    private void Start() 
    {
    }
    private void Awake() 
    {
        // Only one player may exist: a Controller found beside an existing one destroys its own
        // parent root, while the first keeps its root alive across scene loads.
        if (FindObjectsOfType<Controller>().Length > 1) Destroy(transform.parent.gameObject);
        else DontDestroyOnLoad(transform.parent.gameObject);
        
        // The Rigidbody2D sits on the parent, not on this object.
        rb = transform.parent.GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        audioSource_step = GetComponent<AudioSource>();
        speed = speed_walk;  
        cam = FindAnyObjectByType<Camera>();  
        cursor = FindAnyObjectByType<Cursor_GamePlay>(); 
    }
    private void Update() 
    {
        RotatePlayer();
        // Lower objects draw on top: y = 2.35 gives order -235, and y = -1 gives 100.
        int sortingOrder = Mathf.RoundToInt(-transform.position.y * 100);
        ChangeSortingOrder(sortingOrder);
    }
    private void FixedUpdate() 
    {
        Movement();
    }

    private void Movement()
    {
        hor = Input.GetAxisRaw("Horizontal");
        ver = Input.GetAxisRaw("Vertical");
        // Diagonal input is normalized so it is not faster: (1, 1) becomes about (0.707, 0.707)
        // before scaling by speed and the frame delta.
        vectorMov = new Vector2(hor, ver).normalized * speed * Time.deltaTime;
        //Animations
        if (hor != 0 || ver != 0) 
        {
            anim.SetBool("isWalk", true);
            hands_l.GetComponent<Animator>().SetBool("isWalk", true);
            hands_r.GetComponent<Animator>().SetBool("isWalk", true);
        }
        else
        {
            anim.SetBool("isWalk", false);
            hands_l.GetComponent<Animator>().SetBool("isWalk", false);
            hands_r.GetComponent<Animator>().SetBool("isWalk", false);
        }
        //Movement
        rb.velocity = vectorMov;
    }

    public void FootstepSound()
    {     
        // Random.Range with ints excludes the upper bound, so any clip in the list can be picked;
        // the list must not be empty.
        int randomIndex = Random.Range(0, audioClips_step.Count);
        audioSource_step.PlayOneShot(audioClips_step[randomIndex]);
        footstepSound = false;
    }

    private void RotatePlayer()
    {
        if (Input.GetButton("Fire2")) 
        {
            // Holding Fire2 switches to backward speed and faces the cursor regardless of
            // movement.
            speed = speed_backwards;
            if(cursor.transform.position.x > transform.position.x) 
                transform.localScale = new Vector3(1.3f, 1.3f, 1f);
            else 
                transform.localScale = new Vector3(-1.3f, 1.3f, 1f);

            // Backwards means the input points away from the facing side; vertical input counts
            // too, so moving down while facing right or up while facing left also sets
            // isBackwards.
            if (hor < 0 && transform.localScale.x > 0 ||
                ver < 0 && transform.localScale.x > 0 ||
                hor > 0 && transform.localScale.x < 0 ||
                ver > 0 && transform.localScale.x < 0)
                anim.SetBool("isBackwards", true);
            else 
                anim.SetBool("isBackwards", false);
        }
        else 
        {
            // With no horizontal input the current facing is kept.
            if(hor > 0) 
                transform.localScale = new Vector3(1.3f, 1.3f, 1f);
            else if(hor < 0) 
                transform.localScale = new Vector3(-1.3f, 1.3f, 1f);
            
            anim.SetBool("isBackwards", false);
            speed = speed_walk;
        }
    }

    public void FullStop()
    {
        // Only clears the current velocity; the next Movement call sets it again from input.
        transform.parent.GetComponent<Rigidbody2D>().velocity = Vector2.zero;  
        GetComponent<Animator>().SetBool("isWalk", false);
        hands_l.GetComponent<Animator>().SetBool("isWalk", false);
        hands_r.GetComponent<Animator>().SetBool("isWalk", false);
    }
    public void ChangeSortingOrder(int sortingOrder)
    {
        sr.sortingOrder = sortingOrder;
        // The left hand draws one step behind the body, the right hand and every child of hands
        // one step in front.
        hands_l.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder - 1;
        hands_r.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder + 1;
        foreach(Transform hand in hands)
            hand.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder + 1;
    }
}
