// Stand-in for Unity 4's NavMeshAgent (namespace UnityEngine): no navmesh is baked, so an agent walks in a straight line to its destination.
using System;

namespace UnityEngine
{
	public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public struct OffMeshLinkData
	{
		internal Vector3 start, end;
		internal bool isValid, isActivated;
		public Vector3 startPos { get { return start; } }
		public Vector3 endPos { get { return end; } }
		public bool valid { get { return isValid; } }
		public bool activated { get { return isActivated; } }
	}

	public sealed class NavMeshAgent : Behaviour
	{
		[NonSerialized] Vector3 target, velocityValue, simulated;
		[NonSerialized] bool hasPathValue, stopped, velocitySet, simulatedSet;

		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public bool autoBraking { get; set; } = true;
		public bool autoTraverseOffMeshLink { get; set; } = true;
		public bool autoRepath { get; set; } = true;
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public int avoidancePriority { get; set; } = 50;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public float baseOffset { get; set; }

		// The agent's own position: the transform's, or a simulated one while updatePosition is off.
		Vector3 Position
		{
			get { return updatePosition || !simulatedSet ? transform.position : simulated; }
			set { simulated = value; simulatedSet = true; if (updatePosition) transform.position = value; }
		}
		public Vector3 nextPosition { get { return Position; } }

		public bool SetDestination(Vector3 target)
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
				return false;
			}
			this.target = target;
			hasPathValue = true;
			stopped = false;
			return true;
		}
		public Vector3 destination { get { return hasPathValue ? target : Position; } set { SetDestination(value); } }
		public bool hasPath { get { return hasPathValue; } }
		/// <summary>
		/// pathPending is always false and pathStatus always PathComplete here, because the path is
		/// a straight line. In Unity, a path can still be computing after SetDestination, and it
		/// can end up partial or invalid.
		/// </summary>
		public bool pathPending { get { return false; } }
		public bool isPathStale { get { return false; } }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public float remainingDistance { get { return hasPathValue ? Vector3.Distance(Position, target) : 0f; } }
		public Vector3 steeringTarget { get { return hasPathValue ? target : Position; } }
		public bool isOnOffMeshLink { get { return false; } }
		public OffMeshLinkData currentOffMeshLinkData { get { return new OffMeshLinkData(); } }
		public void CompleteOffMeshLink() { }

		public Vector3 velocity
		{
			get { return velocityValue; }
			set { if (!isActiveAndEnabled) return; velocityValue = value; velocitySet = true; }
		}
		public Vector3 desiredVelocity
		{
			get
			{
				if (!hasPathValue || stopped || !isActiveAndEnabled) return Vector3.zero;
				Vector3 to = target - Position;
				return to.magnitude > stoppingDistance + 1e-4f ? to.normalized * speed : Vector3.zero;
			}
		}

		// Unity 4: Stop keeps the path and halts the agent; Resume (or a new destination) goes on.
		public void Stop() { stopped = true; velocityValue = Vector3.zero; velocitySet = false; }
		public void Resume() { stopped = false; }
		public void ResetPath() { hasPathValue = false; velocityValue = Vector3.zero; }
		/// <summary>
		/// Warp always returns true here and needs no NavMesh, whereas Unity returns false when the
		/// position cannot be placed on one.
		/// </summary>
		public bool Warp(Vector3 newPosition)
		{
			simulated = newPosition; simulatedSet = true;
			transform.position = newPosition;
			velocityValue = Vector3.zero; velocitySet = false;
			return true;
		}
		public void Move(Vector3 offset) { Position = Position + offset; }

		internal override void EngineUpdate()
		{
			if (!enabledValue) { hasPathValue = false; velocityValue = Vector3.zero; velocitySet = false; simulatedSet = false; return; }
			if (updatePosition || !simulatedSet) { simulated = transform.position; simulatedSet = true; }
			float dt = Time.deltaTime;
			Vector3 step = Vector3.zero;
			if (velocitySet) { step = velocityValue * dt; velocitySet = false; }
			else if (hasPathValue && !stopped)
			{
				Vector3 to = target - simulated;
				float dist = to.magnitude;
				if (dist > stoppingDistance + 1e-4f)
					step = to / dist * Math.Min(speed * dt, dist - stoppingDistance);
				velocityValue = dt > 0f ? step / dt : Vector3.zero;
			}
			else velocityValue = Vector3.zero;
			if (step == Vector3.zero) return;
			Position = simulated + step;
			Vector3 flat = new Vector3(step.x, 0f, step.z);
			if (updateRotation && flat.sqrMagnitude > 1e-10f)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
		}
	}
}
