// Indexes into theOne's object lists, by name.
public static class resource
{
	// theOne.gos: the effect prefabs.
	public enum Effect
	{
		ashDissolve = 21,
	}
}
