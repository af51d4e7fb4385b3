/// <summary>
/// Anything with health that bullets and melee hits damage, for example Zombie.
/// </summary>
public interface IDamageable
{
    void OnHit(float damage);
}
