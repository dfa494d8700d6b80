/*
 * One route stop: eventName names the Cat coroutine run there, and go is its object.
 */
using UnityEngine;

public class CatWaypoint : MonoBehaviour
{
	public	string	eventName;
	public	GameObject	go;

}
