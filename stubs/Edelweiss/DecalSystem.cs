// Stand-in for the Edelweiss Decal System (namespace Edelweiss.DecalSystem): written from the game's calls, not from
// the maker's sources. A projector is a box from its position down its local -Y by Scale.y (Scale.x and Scale.z
// wide); the triangles of the meshes added under it that face it are cut to that box and kept in world space, and
// the DS_Decals shows the projectors of the decals mesh as of its last update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	[Serializable]
	public class UVRectangle
	{
		public Vector2 lowerLeftUV = Vector2.zero;
		public Vector2 upperRightUV = Vector2.one;
	}

	public class DS_Decals : MonoBehaviour
	{
		[SerializeField] UVRectangle[] uvRectangles = { new UVRectangle() };
		[NonSerialized] DecalProjector[] shown = new DecalProjector[0];

		public Transform CachedTransform { get { return transform; } }
		public UVRectangle[] CurrentUvRectangles { get { return uvRectangles; } set { uvRectangles = value ?? new UVRectangle[0]; } }
		// The decals drawn: the projectors of the decals mesh when it was last passed to UpdateDecalsMeshes.
		public DecalProjector[] Projectors { get { return (DecalProjector[])shown.Clone(); } }

		public void UpdateDecalsMeshes(DecalsMesh decalsMesh) { shown = decalsMesh.Projectors.ToArray(); }
	}

	public class DecalProjector
	{
		internal readonly List<Vector3> vertices = new List<Vector3>();
		internal readonly List<Vector3> normals = new List<Vector3>();

		public Vector3 Position { get; private set; }
		public Quaternion Rotation { get; private set; }
		public Vector3 Scale { get; private set; }
		public float CullingAngle { get; private set; }
		public float MeshOffset { get; private set; }
		public int UV1RectangleIndex { get; private set; }
		public int UV2RectangleIndex { get; private set; }
		// The decal's triangles in world space, three vertices each.
		public Vector3[] Vertices { get { return vertices.ToArray(); } }

		public DecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset, int uv1RectangleIndex, int uv2RectangleIndex)
		{
			Position = position; Rotation = rotation; Scale = scale; CullingAngle = cullingAngle; MeshOffset = meshOffset;
			UV1RectangleIndex = uv1RectangleIndex; UV2RectangleIndex = uv2RectangleIndex;
		}

		internal Vector3 ProjectionDirection { get { return Rotation * Vector3.down; } }
		// Box coordinates: inside when x and z are within [-0.5, 0.5] and y within [-1, 0].
		internal Vector3 ToBox(Vector3 world)
		{
			Vector3 v = Quaternion.Inverse(Rotation) * (world - Position);
			return new Vector3(Div(v.x, Scale.x), Div(v.y, Scale.y), Div(v.z, Scale.z));
		}
		internal Vector3 FromBox(Vector3 box) { return Position + Rotation * Vector3.Scale(box, Scale); }
		static float Div(float a, float b) { return b == 0f ? a : a / b; }
	}

	public class DecalsMesh
	{
		readonly List<DecalProjector> projectors = new List<DecalProjector>();

		public List<DecalProjector> Projectors { get { return projectors; } }
		DecalProjector Active { get { return projectors.Count > 0 ? projectors[projectors.Count - 1] : null; } }

		// The UV rectangles of the decals are not needed here: the projectors keep their indices.
		public DecalsMesh(DS_Decals decals) { }

		public void AddProjector(DecalProjector projector) { projectors.Add(projector); }
		public void RemoveProjector(DecalProjector projector) { projectors.Remove(projector); }

		// Lays the active projector on the mesh: its triangles that face the projector within the culling angle.
		public void Add(Mesh mesh, Matrix4x4 worldToMeshMatrix, Matrix4x4 meshToWorldMatrix)
		{
			DecalProjector p = Active;
			if (p == null || mesh == null) return;
			Vector3[] v = mesh.vertices;
			int[] t = mesh.triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 a = meshToWorldMatrix.MultiplyPoint3x4(v[t[i]]), b = meshToWorldMatrix.MultiplyPoint3x4(v[t[i + 1]]), c = meshToWorldMatrix.MultiplyPoint3x4(v[t[i + 2]]);
				Vector3 n = Vector3.Cross(b - a, c - a).normalized;
				if (n == Vector3.zero || Vector3.Angle(n, -p.ProjectionDirection) > p.CullingAngle) continue;
				p.vertices.Add(a); p.vertices.Add(b); p.vertices.Add(c);
				p.normals.Add(n);
			}
		}

		// Pushes the active projector's triangles off their surface by its mesh offset.
		public void OffsetActiveProjectorVertices()
		{
			DecalProjector p = Active;
			if (p == null) return;
			for (int i = 0; i < p.vertices.Count; i++) p.vertices[i] += p.normals[i / 3] * p.MeshOffset;
		}
	}

	public class DecalsMeshCutter
	{
		// Cuts the active projector's triangles to its box, keeping the parts inside.
		public void CutDecalsPlanes(DecalsMesh decalsMesh)
		{
			if (decalsMesh.Projectors.Count == 0) return;
			DecalProjector p = decalsMesh.Projectors[decalsMesh.Projectors.Count - 1];
			var vertices = new List<Vector3>();
			var normals = new List<Vector3>();
			for (int i = 0; i + 2 < p.vertices.Count; i += 3)
			{
				var poly = new List<Vector3> { p.ToBox(p.vertices[i]), p.ToBox(p.vertices[i + 1]), p.ToBox(p.vertices[i + 2]) };
				for (int axis = 0; axis < 3 && poly.Count > 0; axis++)
				{
					float lo = axis == 1 ? -1f : -0.5f, hi = axis == 1 ? 0f : 0.5f;
					poly = Clip(poly, axis, lo, 1f);
					poly = Clip(poly, axis, hi, -1f);
				}
				for (int k = 1; k + 1 < poly.Count; k++)
				{
					vertices.Add(p.FromBox(poly[0])); vertices.Add(p.FromBox(poly[k])); vertices.Add(p.FromBox(poly[k + 1]));
					normals.Add(p.normals[i / 3]);
				}
			}
			p.vertices.Clear(); p.vertices.AddRange(vertices);
			p.normals.Clear(); p.normals.AddRange(normals);
		}

		// Keeps the part of the polygon where side * (coordinate - limit) >= 0.
		static List<Vector3> Clip(List<Vector3> poly, int axis, float limit, float side)
		{
			var result = new List<Vector3>();
			for (int i = 0; i < poly.Count; i++)
			{
				Vector3 a = poly[i], b = poly[(i + 1) % poly.Count];
				float da = side * (a[axis] - limit), db = side * (b[axis] - limit);
				if (da >= 0f) result.Add(a);
				if ((da >= 0f) != (db >= 0f)) result.Add(Vector3.Lerp(a, b, da / (da - db)));
			}
			return result;
		}
	}

	public static class ProjectorRotationUtility
	{
		// The rotation of a projector that projects along forward (its local -Y), with its local Z towards upwards.
		public static Quaternion ProjectorRotation(Vector3 forward, Vector3 upwards)
		{
			return Quaternion.LookRotation(upwards, -forward);
		}
	}
}
