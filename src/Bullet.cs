/*
 * Projectile that moves along its own right axis every frame and removes itself after five
 * seconds. On its first trigger contact it passes its damage to an IDamageable or, failing that,
 * to an IDestroyable, then destroys itself. A firing weapon configures it through SetChars right
 * after spawning it.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float damage = 50;
    public float speed;
    public float directionK;
    public float timer;

    private Rigidbody2D rb;
    private Weapon weapon;
    private bool hasHit;
    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        // Timer runs first and may destroy the bullet. The velocity is then right × speed ×
        // fixedDeltaTime × directionK, so a negative directionK sends the bullet backwards.
        Timer();
        //Movement
        rb.velocity = transform.right * speed * Time.fixedDeltaTime * directionK;
    }

    private void FixedUpdate()
    {
    }

    public void SetChars(float damage_, float speed_, float directionK_, Weapon weapon_)
    {
        damage = damage_;
        speed = speed_;
        directionK = directionK_;
        weapon = weapon_;
    }

    private void Timer()
    {
        if (timer > 5)
        {
            Destroy(gameObject);
            return;
        }
        timer += Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D hit)
    {
        // Destroy only removes the object at the end of the frame, so hasHit stops a second
        // collider in the same frame from being hit too. Any trigger contact destroys the bullet,
        // even one with neither interface.
        if(!hasHit)
        {

            IDamageable damageable = hit.GetComponent<IDamageable>();
            IDestroyable destroyable = hit.GetComponent<IDestroyable>();

            if (damageable != null)
            {
                damageable.OnHit(damage);
                hasHit=true;
            }
            else if (destroyable != null)
            {
                destroyable.OnDestroyObject(damage, weapon);
                hasHit = true;
            }

            Destroy(gameObject);
        }
        
    }
}
