/*
 * Coroutine that plays this object's audio after delay and spawns a scaled copy of effect0 at its
 * position. It does so only when the caller's warning flag matches isForWarning. If the name
 * contains "(warn)", effect0 is replaced with theOne's effects[4].
 */
using System.Collections;
using UnityEngine;

public class Leviathan_soundpoint : MonoBehaviour
{
	public float delay;
	public GameObject effect0;
	public bool isForWarning;
	public float scaleOf_effect0 = 1.0f;

	public IEnumerator SoundIt(bool _isForWarning)
	{
		if (_isForWarning != isForWarning)
		{
			yield break;
		}
		yield return new WaitForSeconds(delay);
		audio.Play();
		if (name.Contains("(warn)"))
		{
			effect0 = theOne.oneThis.effects[4];
		}
		if (effect0 != null)
		{
			GameObject clone = Instantiate(effect0, transform.position, effect0.transform.rotation) as GameObject;
			clone.transform.localScale *= scaleOf_effect0;
			if (clone.GetComponent<SimpleFollow>() != null)
			{
				Destroy(clone.GetComponent<SimpleFollow>());
			}
			clone.SetActive(true);
		}
	}
}
