/// <summary>
/// Gun with FirearmWeapon's behaviour unchanged; the class adds no members.
/// </summary>
public class MainWeapon : FirearmWeapon
{
    
}
