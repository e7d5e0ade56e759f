/*
 * A spring between two GridPoints that only pulls. Its rest length is 95% of the starting
 * distance, so neighbour springs start slightly stretched, and Update pulls the ends together with
 * a damped force while they are farther apart than that.
 */
using UnityEngine;

	public class GridSpring
	{
	public int x;
	public int y;
		public GridPoint End1;
		public GridPoint End2;
		public float TargetLength;
		public float Stiffness;
		public float Damping;
		
		public GridSpring(int x, int y, GridPoint end1, GridPoint end2, float stiffness, float damping)
		{
		this.x = x;
		this.y = y;
			this.End1 = end1;
			this.End2 = end2;
			this.Stiffness = stiffness;
			this.Damping = damping;
			this.TargetLength = Vector2.Distance(end1.Position, end2.Position)*0.95f;
		}
	
	public void setStiffness(float stiffness){
		Stiffness = stiffness;
	}
	public void setDamping(float damping){
		Damping = damping;
	}
	
		public void Update()
		{
			var x = this.End1.Position - this.End2.Position;
			
			float length = x.magnitude;
			
			// A length at or below the target does nothing, and since the target is never negative
			// this also keeps length nonzero for the division below.
			if (length <= this.TargetLength)
			{
				return;
			}
		
			x = (x/length) * (length - this.TargetLength);
			var dv = this.End2.Velocity - this.End1.Velocity;
			var force = this.Stiffness * x - dv * this.Damping;
			
			this.End1.ApplyForce(-force);
			this.End2.ApplyForce(force);
		}
	}
