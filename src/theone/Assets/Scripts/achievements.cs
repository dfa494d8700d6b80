/*
 * Holds data only, with no behaviour of its own. It stores inspector-filled arrays of achievement
 * code strings, one array per kind of feat, plus a single leaderboard identifier string.
 */
using UnityEngine;

public class Achievements : MonoBehaviour {
	
	
	public string[] StageClearCode;		//게임 클리어 
	public string[] StageHiddenCode;	//히든 클리어
	public string[] FlyingKickCode;		//비룡각
	public string[] KnockOutCode;
	public string[] EvadeSnipeCode;
	public string[] BarrelCode;			// 배럴로 6킬
	public string[] ExplosionCode;		// 일정이상의 익스플로전 셋
	public string[] GrenadeCode;
	public string[] BackAttackCode;
	public string[] BungieCode;
	public string[] ChangeGripCode;
	public string[] VictimAllKillCode;
	public string[] LevelMaxCode;
	public string[] OutOfAmmoCode;
	public string[] UpgradeCodes;
	public string[] ContinueCodes;
	public string[] AbyssCodes;
	public string[] EndingCodes;
	
	public string AbyssLeaderboard;
	
	
	// Use this for initialization
	void Start () {}
}
