/*
 * Tracks this foot's height: after it rises above up and then drops below down, it calls
 * BossBeast.oneThis.ShakePlayer and shows effect_blast for one second, at most once per 0.4 s.
 */
using UnityEngine;

public class BossBeastFoot : MonoBehaviour
{
	public float up,down;
	
	bool isUp;
	
	
	void Update () {
		if(!isUp){
			if(transform.position.y>up){
				isUp=true;
				return;
			}
		}else{
			if(transform.position.y<down){
				isUp=false;
				Do();
				return;
			}
		}
	}
	
	float timeToDo;
	void Do(){
		if(Time.time<timeToDo){return;}
		timeToDo=Time.time+0.4f;
		
		BossBeast.oneThis.ShakePlayer();
		
		transform.Find("effect_blast").gameObject.SetActive(true);
		Invoke("DoOff",1);
	}
	void DoOff(){
		transform.Find("effect_blast").gameObject.SetActive(false);
	}
}
