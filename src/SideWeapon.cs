/*
 * Gun with FirearmWeapon's behaviour unchanged; the class adds no members.
 */
using UnityEngine;

public class SideWeapon : FirearmWeapon
{
}
