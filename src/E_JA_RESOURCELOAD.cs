// Where JAPrefabMng takes a prefab from: E_JIAN, the set of prefabs listed on it.
public enum E_JA_RESOURCELOAD
{
	/// <summary>
	/// FindPrefab maps each value to its own array; a value without a case there finds nothing.
	/// </summary>
	E_JIAN,
}
