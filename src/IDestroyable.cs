/// <summary>
/// Breakable scene objects (boxes, lights, radios). weapon is the weapon that made the hit.
/// </summary>
public interface IDestroyable
{
    void OnDestroyObject(float damage, Weapon weapon);
}
