/*
 * A component that only stores a WeaponType value on its GameObject.
 */
using UnityEngine;
using BlackSurvival.Model;

public class SelectWeaponType : MonoBehaviour 
{
	public WeaponType weaponType;	
}
