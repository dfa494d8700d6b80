/*
 * Keeps one entry of sets active and destroys all the others. Abyss mode picks a random entry;
 * every other mode keeps the last one.
 */
using UnityEngine;

public class BossRoom : MonoBehaviour {
	
	public static string setName;
	
	public GameObject[] sets;

	// Use this for initialization
	void Start () {
		int randomSet = Random.Range(0,sets.Length);
		if(theOne.oneThis.oneShooterRoot.GameMode != shooterRoot.ENUMgameMode.Abyss)
		{
			randomSet = sets.Length-1;
		}
		
		for(int i=0; i< sets.Length; i++)
		{
			if(i==randomSet)
			{
				sets[i].SetActive(true);
			}else{
				Destroy(sets[i]);	//다른 흑철로는 파괴
			}
		}
	}
}
