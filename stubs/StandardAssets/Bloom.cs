// Stand-in for the Bloom image effect of Unity 4's Standard Assets (Pro), in the global namespace: written from the game's calls, not from the maker's sources.
using UnityEngine;

// The game only switches it on and off (Behaviour.enabled); nothing is drawn here, so that state is all it keeps.
public class Bloom : MonoBehaviour
{
}
