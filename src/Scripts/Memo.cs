/*
 * A data-only component that holds an editable array of strings and has no behaviour.
 */
using UnityEngine;

public class Memo : MonoBehaviour {

	public string[] memo;	
}
