/*
 * Declares an empty MonoBehaviour with no members.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BossBeast_140324back : MonoBehaviour
{
}
