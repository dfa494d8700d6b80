/*
 * A data-only component that holds an altar reference and a chain number; it has no behaviour of
 * its own.
 */
using UnityEngine;

public class DestroyTriger : MonoBehaviour {
	
	public BossAzazelAltar myAltar;
	public int ChainNum;
}
