/*
 * Simulates a screen-sized sheet of points joined by springs that the mouse can push around. Start
 * lays out the points in pixel coordinates, marks the border points calm so the force methods skip
 * them, and builds the springs. Each Update applies any mouse forces, then lets every spring add
 * its force, then updates every point. The points and springs arrays stay null until Start has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grid : MonoBehaviour {
	
	public int maxGridPoints;
	GridSpring[] springs;
	GridPoint[,] points;
	GridPoint[,] calmPoints;
	Rect size;
	Vector2 spacing;
	private Vector3 mousePos;
	
	void Start () {
		size = new Rect(0, 0, Screen.width, Screen.height);
		// Spacing is chosen so that about maxGridPoints cells cover the screen. The product and
		// quotient use integer maths: 800x600 with 1200 gives sqrt(400) = 20 pixels, so 41 columns
		// by 31 rows.
		float spc = Mathf.Sqrt(Screen.width * Screen.height / maxGridPoints);
		spacing = new Vector2(spc, spc);
		// Construct the grid
		List<GridSpring> tempSprings = new List<GridSpring>();
		int columns = (int)(size.width/spacing.x) + 1;
		int rows = (int)(size.height/spacing.y) + 1;
		points = new GridPoint[columns, rows];
		// Grid.Update never updates restPoints, so they serve only as fixed anchor ends for
		// springs.
		GridPoint[,] restPoints = new GridPoint[columns,rows];
		int x = 0;
		int y = 0;
		for (float row = size.yMin; row <= size.yMax; row += spacing.y) {
			for (float column = size.xMin; column <= size.xMax; column += spacing.x) {
				points[x,y] = new GridPoint(x+y*columns, new Vector2(column, row), 1f, false);
				restPoints[x,y] = new GridPoint(x+y*columns, new Vector2(column, row), 0f, false);
				
				if(x == 0 || x == columns-1 || y == 0 || y == rows-1){
					points[x,y].setCalm(true);
				}
				x++;
			}
			y++;
			x = 0;
		}
		
		for(y = 0; y < rows; y++){
			for(x = 0; x < columns; x++){
				if (x == 0 || y == 0 || x == columns-1 || y == rows-1){
					// Border points are tied firmly to their rest copies, and every third interior
					// point in both directions is tied loosely, so the sheet returns to its
					// layout.
					tempSprings.Add(new GridSpring(x, y, restPoints[x,y], points[x,y], 0.1f, 0.1f));
				}else if(x%3 == 0 && y%3 == 0){
					tempSprings.Add(new GridSpring(x, y, restPoints[x,y], points[x,y], 0.002f, 0.02f));
				}
				// Each point is also linked to its left and lower neighbour, giving one spring per
				// grid edge.
				if (x > 0) tempSprings.Add(new GridSpring(x, y, points[x-1,y], points[x,y], 0.28f, 0.06f));
				if (y > 0) tempSprings.Add(new GridSpring(x, y, points[x,y-1], points[x,y], 0.28f, 0.06f));
			}
		}
		springs = tempSprings.ToArray();
	}
	
	public Vector2 getSpacing(){
		return spacing;
	}
	
	/// <summary>
	/// Inverts the id x + y*columns from Start: with 41 columns, id 85 is row 2, column 3.
	/// </summary>
	public int getColumn(int nodeID){
		int row = nodeID/(points.GetLength(0));
		int column = nodeID-(row*points.GetLength(0));
		return column;
	}
	
	public int getRow(int nodeID){
		int row = nodeID/(points.GetLength(0));
		return row;
	}
	
	public GridPoint getGridPoint(int nodeID){
		int row = nodeID/(points.GetLength(0));
		int column = nodeID-(row*points.GetLength(0));
		return points[column,row];
	}
	
	public GridPoint[,] getPoints(){
		return points;
	}
	
	public GridSpring[] getSprings(){
		return springs;
	}
	
	public void ApplyDirectedForce(Vector2 force, Vector2 position, float radius){
		foreach (GridPoint gridPoint in points){
			if(!gridPoint.Calm){	//no interactions with calm area nodes
				var offset = position - gridPoint.Position;
				float sqrMagnitude = offset.sqrMagnitude;	// avoid square roots unless needed
				// Only points strictly inside the radius are affected. The force is scaled by
				// 10/(10+distance), so a point 30 pixels away gets a quarter of it.
				if (sqrMagnitude < radius*radius){
					gridPoint.ApplyForce(10*force / (10 + Vector2.Distance(position, gridPoint.Position)));
				}
			}
		}
	}
	// Use this to push points towards a location
	public void ApplyImplosiveForce(float force, Vector2 position, float radius) {
		foreach (GridPoint gridPoint in points){
			if(!gridPoint.Calm){	//no interactions with calm area nodes
				var offset = position - gridPoint.Position;
				float sqrMagnitude = offset.sqrMagnitude;	// avoid square roots unless needed
				if (sqrMagnitude < radius*radius){
					gridPoint.ApplyForce(10*force*(position - gridPoint.Position) / (100+sqrMagnitude));
					gridPoint.IncreaseDamping(0.6f);
				}
			}
		}
	}
	// Use this to push points away from a location
	public void ApplyExplosiveForce(float force, Vector2 position, float radius) {
		foreach (GridPoint gridPoint in points){
			if(!gridPoint.Calm){	//no interactions with calm area nodes
				var offset = position - gridPoint.Position;
				float sqrMagnitude = offset.sqrMagnitude;	// avoid square roots unless needed
				if (sqrMagnitude < radius*radius){
					// The push is 100*force*offset/(10000+d²). It grows with distance up to d =
					// 100 pixels, which is beyond this call's 80-pixel radius.
					gridPoint.ApplyForce(100*force*(gridPoint.Position-position) / (10000+sqrMagnitude));
					gridPoint.IncreaseDamping(0.6f);
				}
			}
		}
	}
	
	void Update(){
		if(Input.GetMouseButtonDown(0)){
			mousePos = Input.mousePosition;
			ApplyExplosiveForce(50, new Vector2(mousePos.x, mousePos.y), 80f);
		}
		if(Input.GetMouseButton(1)){
			mousePos = Input.mousePosition;
			// While the right button is held, the pull strength swings between 10 and 30 with the
			// sine of time.
			ApplyImplosiveForce(Mathf.Sin(Time.time)*10f+20f, new Vector2(mousePos.x, mousePos.y), 200f);
		}
		// Springs add their forces before any point updates, so each point's Update sees this
		// frame's spring forces.
		foreach (GridSpring spring in springs){
			spring.Update();
		}
		
		foreach (GridPoint gridPoint in points){
			gridPoint.Update();
		}
	}
}
