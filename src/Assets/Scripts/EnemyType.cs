// Who hits the player, for the StartHit overload that takes the attacker's kind (BossAzazel's stones).
public enum EnemyType
{
	BossAzazel,
}
