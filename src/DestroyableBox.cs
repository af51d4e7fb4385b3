/*
 * A breakable box that takes damage through IDestroyable, shows cracks and particles as it
 * weakens, and turns into its remains sprite with an optional loot drop once health falls below
 * zero. Start rolls its health and, unless loot was already assigned, picks loot from a threshold
 * table built from the four chance fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class DestroyableBox : MonoBehaviour, IDestroyable {

    [Header("SR")]
    public SpriteRenderer sr_body;
    public SpriteRenderer sr_remains;

    [Header("Colliders")]
    public BoxCollider2D[] colliders;
    public NavMeshObstacle navMeshObstacle;

    [Header("Audio")]
    public float minPitch;
    public float maxPitch;
    public AudioClip[] audioClips_crack;
    [Header("Other")]
    AudioSource audioSource;

    public List<GameObject> cracks;
    public Transform cracksTransform;

    ParticleSystem _particleSystem;

    [Header("Health")]
    public float health;
    public float minHealth;
    public float maxHealth;

    [Header("Loot")]
    public float chance_ammo;
    public float chance_medkit;
    public float chance_matches;
    public float chance_scrap;
    public GameObject loot_ammo;
    public GameObject loot_medkit;
    public GameObject loot_matches;
    public GameObject loot_scrap;
    public GameObject lootInBox = null;
    /// <summary>
    /// Keys act as ascending thresholds; equal chance values would make the initializer throw,
    /// since SortedDictionary rejects duplicate keys.
    /// </summary>
    protected SortedDictionary<float, GameObject> chances;

    private void Start() {
        audioSource = GetComponent<AudioSource>();
        health = Random.Range(minHealth, maxHealth);
        _particleSystem = GetComponent<ParticleSystem>();
        navMeshObstacle = GetComponent<NavMeshObstacle>();
        chances = new SortedDictionary<float, GameObject>{
            { chance_ammo, loot_ammo },
            { chance_matches, loot_matches },
            { chance_medkit, loot_medkit },
            { chance_scrap, loot_scrap }
        };
        // Loot assigned beforehand is kept; only an empty slot is rolled.
        if (!lootInBox)
            lootInBox = SetLoot();
    }

    public void OnDestroyObject(float damage, Weapon weapon) {
        // Firearm hits sound quieter and higher and deal half damage to boxes.
        if (weapon.GetComponent<FirearmWeapon>()) {
            audioSource.volume = 0.3f;
            audioSource.pitch = Random.Range(1.1f, 1.25f);
            damage /= 2;
        }
        else {
            audioSource.volume = 0.5f;
            audioSource.pitch = Random.Range(minPitch, maxPitch);
        }
        AudioClip clip = audioClips_crack[Random.Range(0, audioClips_crack.Length)];
        audioSource.PlayOneShot(clip);
        // Particle count follows damage, truncated: 7.8 damage emits 7 particles.
        _particleSystem.Emit((int)damage);
        health -= damage;
        // Each hit spawns at most one crack sprite, drawn just above the body, and removes that
        // prefab from the list so it is not reused.
        if (cracks.Count > 0) {
            GameObject crack = cracks[Random.Range(0, cracks.Count - 1)];
            Instantiate(crack, cracksTransform).GetComponent<SpriteRenderer>().sortingOrder = sr_body.sortingOrder + 1;
            cracks.Remove(crack);
        }
        // Health of exactly zero does not break the box; it needs one more hit.
        if (health < 0) {
            Die();
        }
    }

    private void Die() {
        // The drop appears at the remains, drawn above them, with its LayerChanger turned off.
        if (lootInBox) {
            GameObject obj = Instantiate(lootInBox);
            obj.transform.position = sr_remains.transform.position;
            obj.GetComponent<SpriteRenderer>().sortingOrder = sr_remains.sortingOrder + 1;
            obj.GetComponent<LayerChanger>().enabled = false;
        }
        foreach (Collider2D collider in colliders) collider.enabled = false;
        foreach (Transform crack in cracksTransform) crack.GetComponent<SpriteRenderer>().enabled = false;
        // The body is made fully transparent rather than destroyed, and the remains opaque white,
        // so the object stays as wreckage.
        sr_body.color = new Color(1f, 1f, 1f, 0f);
        sr_remains.color = Color.white;
        Destroy(navMeshObstacle);
    }

    private GameObject SetLoot() {
        // With chances 0.1, 0.2, 0.3 and 0.5, a roll of 0.25 fails the first two keys and returns
        // the 0.3 loot; a roll of 0.7 passes none and returns null, so no loot.
        float roll = Random.Range(0f, 1f);
        foreach (float chance in chances.Keys) {
            if (roll < chance)
                return chances[chance];
        }
        return null;
    }
}
