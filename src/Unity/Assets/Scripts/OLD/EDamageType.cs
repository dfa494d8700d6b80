// Hit types of shooterRoot.StartHit, by name: the fire bat's melee knocks the player down (hit type 2).
public enum EDamageType
{
	_ennemySpooker = 2,
}
