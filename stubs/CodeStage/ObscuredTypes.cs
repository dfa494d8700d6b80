// Stand-in for the Anti-Cheat Toolkit's obscured types (CodeStage): written from the game's calls, not from the maker's sources; each holds its plain value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>
	{
		/// <summary>
		/// A change written straight into this field goes unnoticed in this stub, unlike the
		/// toolkit, whose obscured types keep a hidden copy and can report such tampering to its
		/// ObscuredCheatingDetector.
		/// </summary>
		int value;
		ObscuredInt(int v) { value = v; }
		public static implicit operator ObscuredInt(int v) { return new ObscuredInt(v); }
		public static implicit operator int(ObscuredInt v) { return v.value; }
		public static ObscuredInt operator ++(ObscuredInt v) { return new ObscuredInt(v.value + 1); }
		public static ObscuredInt operator --(ObscuredInt v) { return new ObscuredInt(v.value - 1); }
		public bool Equals(ObscuredInt other) { return value == other.value; }
		public int CompareTo(ObscuredInt other) { return value.CompareTo(other.value); }
		public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format) { return value.ToString(format); }
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>
	{
		float value;
		ObscuredFloat(float v) { value = v; }
		public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat(v); }
		public static implicit operator float(ObscuredFloat v) { return v.value; }
		public static ObscuredFloat operator ++(ObscuredFloat v) { return new ObscuredFloat(v.value + 1f); }
		public static ObscuredFloat operator --(ObscuredFloat v) { return new ObscuredFloat(v.value - 1f); }
		public bool Equals(ObscuredFloat other) { return value.Equals(other.value); }
		public int CompareTo(ObscuredFloat other) { return value.CompareTo(other.value); }
		public override bool Equals(object obj) { return obj is ObscuredFloat o && Equals(o); }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format) { return value.ToString(format); }
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		bool value;
		ObscuredBool(bool v) { value = v; }
		public static implicit operator ObscuredBool(bool v) { return new ObscuredBool(v); }
		public static implicit operator bool(ObscuredBool v) { return v.value; }
		public bool Equals(ObscuredBool other) { return value == other.value; }
		public override bool Equals(object obj) { return obj is ObscuredBool o && Equals(o); }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
	}

	// A null ObscuredString field reads as null, as a plain string field would.
	[Serializable]
	public struct ObscuredString : IEquatable<ObscuredString>
	{
		string value;
		ObscuredString(string v) { value = v; }
		public static implicit operator ObscuredString(string v) { return new ObscuredString(v); }
		public static implicit operator string(ObscuredString v) { return v.value; }
		public bool Equals(ObscuredString other) { return value == other.value; }
		public override bool Equals(object obj) { return obj is ObscuredString o && Equals(o); }
		public override int GetHashCode() { return value == null ? 0 : value.GetHashCode(); }
		public override string ToString() { return value ?? ""; }
	}
}
