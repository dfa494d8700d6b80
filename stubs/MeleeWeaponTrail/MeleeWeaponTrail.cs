// Stand-in for MeleeWeaponTrail (Pocket RPG Weapon Trails), in the global namespace: written from the game's calls, not from the maker's sources.
using UnityEngine;

// The game switches the trail's emission on and off; nothing is drawn here, so that switch is all it keeps.
public class MeleeWeaponTrail : MonoBehaviour
{
	[SerializeField] bool _emit = true;

	public bool Emit { get { return _emit; } set { _emit = value; } }
}
