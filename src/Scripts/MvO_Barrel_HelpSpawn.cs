/*
 * Polls every 0.2 s for a child Pickable; once one is found, it sets its range to 0, stops polling
 * and removes this component.
 */
using UnityEngine; 

public class MvO_Barrel_HelpSpawn : MonoBehaviour
{
	void Start()
	{
		InvokeRepeating("Do", 0, 0.2f);
	}
	
	void Do()
	{
		Pickable tempPickable = GetComponentInChildren<Pickable>();
		if (tempPickable != null)
		{
			tempPickable.range = 0;
			CancelInvoke("Do");
			Destroy(this);
		}
	}
	
	
}
