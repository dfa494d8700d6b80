using UnityEngine;

public class RandomSpawnPosition : MonoBehaviour {

	public GameObject[] RandomObject;
	public Transform[] SeedPositions;
	
	// Use this for initialization
	void Start () 
	{

		
		if (RandomObject.Length < SeedPositions.Length) return;
		//the manager's array size must be bigger then seed's array size.
		//reason : RandomObject could be not empty.
		
		for (int i = 0; i < SeedPositions.Length; i++)
		{
			// Objects still at the world origin count as unplaced. The loop stops once none are
			// left.
			if (!System.Array.Exists(RandomObject, o => o.transform.position == Vector3.zero)) break;
			int tempRandom = Random.Range( 0,RandomObject.Length);
			// Rerolls until it hits an unplaced object. The check above guarantees that one
			// exists.
			while (RandomObject[tempRandom].transform.position != Vector3.zero) 
			{
				tempRandom = Random.Range( 0,RandomObject.Length);
				Debug.Log("Random = " + tempRandom);
			}
			//each grave can choose random dead older one actor.
			
			RandomObject[tempRandom].transform.position = SeedPositions[i].position;
			RandomObject[tempRandom].transform.rotation = SeedPositions[i].rotation;
		}
	}  
}
