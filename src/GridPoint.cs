using UnityEngine;

	public class GridPoint
	{
	public int nodeID;
		public Vector2 Position;
		public Vector2 Velocity;
		public bool Calm;
		// 0 for the rest points that anchor springs tie to: they never move.
		float InverseMass;
		Vector2 acceleration;
		const float usualDamping = 0.98f;
		float damping = usualDamping;
		
		public GridPoint(int nodeID, Vector2 position, float inverseMass, bool calm)
		{
		this.nodeID = nodeID;
			this.Position = position;
			this.InverseMass = inverseMass;
			this.Calm = calm;
		}
	
	public void setCalm(bool calm){
		Calm = calm;
	}
	
		public void ApplyForce(Vector2 force)
		{
			this.acceleration += force * this.InverseMass;
		}
	
		// Multiplies the damping of this frame only; Update restores the usual value.
		public void IncreaseDamping(float factor)
		{
			this.damping *= factor;
		}
	
		// Called once a frame, after every spring has applied its force.
		public void Update()
		{
			this.Velocity += this.acceleration;
			this.Position += this.Velocity;
			this.acceleration = Vector2.zero;
			this.Velocity *= this.damping;
			this.damping = usualDamping;
		}
	}
