using UnityEngine;
using System.Collections;

// Holds spare materials that the stage scripts put on characters' renderers during events (the event look of Kali, Sadame...).
public class SpareMaterial : MonoBehaviour {

	public Material[] spareMaterial;
}
