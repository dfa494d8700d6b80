/*
 * Projects decals onto nearby meshes through the DS_Decals system found in decalsPrefab. Start
 * must run first to build the shared decal mesh and cutter. Every add path follows the same steps:
 * create a projector, add the target mesh, cut, offset, refresh the rendered meshes, advance the
 * UV rectangle, then trim the oldest projector. DoA aims from the mouse, Do aims from a given
 * point and direction over overlapping colliders, and DoMeshFilter targets a single mesh.
 */
using UnityEngine;
using System.Collections.Generic;


using Edelweiss.DecalSystem;


public class DecalControl : MonoBehaviour {

	/// <summary>
	/// Set in Start, so the last instance to start is the one other scripts reach.
	/// </summary>
	public static DecalControl oneThis;

	public GameObject decalsPrefab;

	private DS_Decals m_Decals;

	private Matrix4x4 m_WorldToDecalsMatrix;

	private DecalsMesh m_DecalsMesh;

	private DecalsMeshCutter m_DecalsMeshCutter;

	/// <summary>
	/// Kept oldest first: Delete trims from the front and Clear empties it from the back.
	/// </summary>
	private List<DecalProjector> m_DecalProjectors = new List<DecalProjector>();

	/// <summary>
	/// Used for both UV arguments of each new projector, and cycled after every add.
	/// </summary>
	private int m_UVRectangleIndex = 0;



	public LayerMask layerMask;
	public float decalProjectorOffset = 0.5f;
	public Vector3 decalProjectorScale = new Vector3(1.0f, 1.0f, 1.0f);
	public float cullingAngle = 90f;
	public float meshOffset = 0.001f;
	/// <summary>
	/// After each add, Delete leaves at most maxDecals - 1 projectors. With 50, an add that reaches
	/// 50 is trimmed straight back to 49.
	/// </summary>
	public int maxDecals = 50;
	
	/// <summary>
	/// Wraps around. With 4 rectangles the sequence is 0, 1, 2, 3, 0.
	/// </summary>
	private void NextUVRectangleIndex() {
		m_UVRectangleIndex++;
		if(m_UVRectangleIndex >= m_Decals.CurrentUvRectangles.Length) {
			m_UVRectangleIndex = 0;
		}
	}
	
	/// <summary>
	/// If the prefab has no DS_Decals, the mesh and cutter stay null and any later add or Clear
	/// will throw.
	/// </summary>
	private void Start() {
		oneThis = this;
		
		m_Decals = this.decalsPrefab.GetComponentInChildren<DS_Decals>();
		
		if(null == m_Decals) {
			Debug.LogError("The 'decalsPrefab' does not contain a 'DS_Decals' instance!");
		} else {
			m_DecalsMesh = new DecalsMesh(m_Decals);
			m_DecalsMeshCutter = new DecalsMeshCutter();

			m_WorldToDecalsMatrix = m_Decals.CachedTransform.worldToLocalMatrix;
		}
	}

	/// <summary>
	/// Removes every projector, then refreshes the rendered meshes once at the end.
	/// </summary>
	public void Clear() {
		while(m_DecalProjectors.Count > 0) {
			DecalProjector decalProjector = m_DecalProjectors[m_DecalProjectors.Count - 1];
			m_DecalsMesh.RemoveProjector(decalProjector);
			m_DecalProjectors.RemoveAt(m_DecalProjectors.Count - 1);
		}
		m_Decals.UpdateDecalsMeshes(m_DecalsMesh);
	}

	/// <summary>
	/// Removes at most one projector per call. No UpdateDecalsMeshes call follows here, so the
	/// rendered meshes change only at the next add or Clear.
	/// </summary>
	private void Delete() {
		if(m_DecalProjectors.Count >= maxDecals) {
			DecalProjector decalProjector = m_DecalProjectors[0];
			m_DecalProjectors.RemoveAt(0);
			m_DecalsMesh.RemoveProjector(decalProjector);
		}
	}

	/// <summary>
	/// Casts from the main camera through the mouse position up to 50 units against layerMask, then
	/// projects straight down onto the hit.
	/// </summary>
	private void DoA() {

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit raycastHit;

		if(Physics.Raycast(ray, out raycastHit, 50f, this.layerMask.value)) {
			Vector3 decalPosition = raycastHit.point + Vector3.up * this.decalProjectorOffset;
			Quaternion decalRotation = ProjectorRotationUtility.ProjectorRotation(-Vector3.up, Vector3.forward);
			// A random spin about Y keeps repeated decals from looking identical.
			Quaternion rotationY = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
			decalRotation *= rotationY;

			{
				// The search radius is half of decalProjectorScale.x, e.g. 0.5 for a scale of 1.
				Collider[] colliders = Physics.OverlapSphere(raycastHit.point, this.decalProjectorScale.x * 0.5f, this.layerMask.value);



				foreach(Collider collider in colliders) {

					MeshFilter meshFilter = (MeshFilter)collider.gameObject.GetComponent(typeof(MeshFilter));
					if(null == meshFilter) continue;
					
					Mesh mesh = meshFilter.sharedMesh;
					if(null == mesh) continue;



					// One projector is created per collider with a mesh, so a hit touching three
					// meshes adds three projectors, each counting toward maxDecals.
					DecalProjector decalProjector = new DecalProjector(decalPosition, decalRotation, this.decalProjectorScale, this.cullingAngle, this.meshOffset, m_UVRectangleIndex, m_UVRectangleIndex);
					m_DecalProjectors.Add(decalProjector);
					m_DecalsMesh.AddProjector(decalProjector);
					
					Matrix4x4 worldToObjectMatrix = collider.transform.worldToLocalMatrix;
					Matrix4x4 objectToWorldMatrix = collider.transform.localToWorldMatrix;
					
					m_DecalsMesh.Add(mesh, worldToObjectMatrix, objectToWorldMatrix);
					
					m_DecalsMeshCutter.CutDecalsPlanes(m_DecalsMesh);

					m_DecalsMesh.OffsetActiveProjectorVertices();


					m_Decals.UpdateDecalsMeshes(m_DecalsMesh);
					
					NextUVRectangleIndex();
					
					Delete();
				}
			}
		}
	}


	/// <summary>
	/// Places the projector decalProjectorOffset behind the position along direction, so it faces
	/// the surface. For colliders without their own MeshFilter, it falls back to one on a child.
	/// </summary>
	public void Do(Vector3 position, Vector3 direction, Vector3 directionUp) {

		{
			Vector3 decalPosition = position - direction * this.decalProjectorOffset;
			Quaternion decalRotation = ProjectorRotationUtility.ProjectorRotation(direction, directionUp);
			Quaternion rotationY = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
			decalRotation *= rotationY;


			{
				Collider[] colliders = Physics.OverlapSphere(position, this.decalProjectorScale.x * 0.5f, this.layerMask.value);
				
				foreach(Collider collider in colliders) {
					
					MeshFilter meshFilter = (MeshFilter)collider.gameObject.GetComponent(typeof(MeshFilter));

					if(null == meshFilter) {
						meshFilter = (MeshFilter)collider.gameObject.GetComponentInChildren(typeof(MeshFilter));
					}

					if(null != meshFilter) {

						Mesh mesh = meshFilter.sharedMesh;
						if(null != mesh) {

							DecalProjector decalProjector = new DecalProjector(decalPosition, decalRotation, this.decalProjectorScale, this.cullingAngle, this.meshOffset, m_UVRectangleIndex, m_UVRectangleIndex);
							m_DecalProjectors.Add(decalProjector);
							m_DecalsMesh.AddProjector(decalProjector);
							
							Matrix4x4 worldToObjectMatrix = collider.transform.worldToLocalMatrix;
							Matrix4x4 objectToWorldMatrix = collider.transform.localToWorldMatrix;
							
							m_DecalsMesh.Add(mesh, worldToObjectMatrix, objectToWorldMatrix);
							
							m_DecalsMeshCutter.CutDecalsPlanes(m_DecalsMesh);
							
							m_DecalsMesh.OffsetActiveProjectorVertices();
							
							
							m_Decals.UpdateDecalsMeshes(m_DecalsMesh);
							
							NextUVRectangleIndex();
							
							Delete();
						}
					} else {
						Debug.Log ("no mesh " + collider.name);
					}
				}
			}
		}
	}


	/// <summary>
	/// Targets only the given filter and adds no random spin. Null filter or mesh input is logged
	/// and ignored.
	/// </summary>
	public void DoMeshFilter(Vector3 position, Vector3 direction, Vector3 directionUp, MeshFilter targetMeshFilter) {
		
		if(null == targetMeshFilter) {
			Debug.Log ("no MeshFilter");
			return;
		}

		Mesh mesh = targetMeshFilter.mesh;
		if(null == mesh) {
			Debug.Log ("no Mesh");
			return;
		}

		{
			Vector3 decalPosition = position - direction * this.decalProjectorOffset;
			Quaternion decalRotation = ProjectorRotationUtility.ProjectorRotation(direction, directionUp);

			DecalProjector decalProjector = new DecalProjector(decalPosition, decalRotation, this.decalProjectorScale, this.cullingAngle, this.meshOffset, m_UVRectangleIndex, m_UVRectangleIndex);
			m_DecalProjectors.Add(decalProjector);
			m_DecalsMesh.AddProjector(decalProjector);
			
			Matrix4x4 worldToObjectMatrix = targetMeshFilter.transform.worldToLocalMatrix;
			Matrix4x4 objectToWorldMatrix = targetMeshFilter.transform.localToWorldMatrix;
			
			m_DecalsMesh.Add(mesh, worldToObjectMatrix, objectToWorldMatrix);
			
			m_DecalsMeshCutter.CutDecalsPlanes(m_DecalsMesh);
			
			m_DecalsMesh.OffsetActiveProjectorVertices();
			
			
			m_Decals.UpdateDecalsMeshes(m_DecalsMesh);
			
			NextUVRectangleIndex();
			
			Delete();
		}
	}


}
