using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using StronglyConnectedComponents;

/// <summary>
/// Moves one grid step at a time, records each finished step as a directed edge between nodeIDs,
/// and reruns cycle detection over the whole path graph after every step.
/// </summary>
public class Player : MonoBehaviour
{
    private Camera cam;
    private Grid grid;
    private GridPoint[,] gridPoints;
    
    private Facing prevFacing;
    private Facing curFacing;
    private GridPoint fromPoint;
    private GridPoint toPoint;
	
	/*
	 * This class is able to detect cycles during game play.  When the
	 * player moves across the grid, they create a directed graph.  This
	 * graph can contain cycles.  The incorporation of the strongly
	 * connected components detector allows the game to make such detection
	 * in linear time O(|V| + |E|), which makes it very efficient to do so.
	 * 
	 * The graph the player produces is extremely small so that probably
	 * most any algorithm would perform decisively in this case.
	 */
	private List<Vertex<int>> graph;
	/// <summary>
	/// One finder is reused; the Index and LowLink it writes stay on the vertices, which is why the
	/// graph is reset before each run.
	/// </summary>
	StronglyConnectedComponentFinder<int> detector = new StronglyConnectedComponentFinder<int>();
	/*
	 * End strongly connected component cycle detection
	 */
	
    private float distToGridPoint;
    private int lastGridPointX;
    private int lastGridPointY;
    private int nextGridPointX;
    private int nextGridPointY;
    private bool reachedGridPoint;
    private bool canMove;
    public float zPos;
    public float speed = 20f;
	
    void Awake()
    {
        grid = GameObject.Find("Grid").GetComponent<Grid>();
    }
	
	void Start ()
	{
		graph = new List<Vertex<int>>();
		prevFacing = Facing.UP;
		curFacing = Facing.UP;
		reachedGridPoint = true;

		// Start in the middle column of the bottom row, heading up to row 1; e.g. 9 columns gives
		// column 4.
		lastGridPointX = (int)(grid.getPoints().GetLength(0) / 2f);
		lastGridPointY = 0;
		nextGridPointX = lastGridPointX;
		nextGridPointY = 1;
		
		// curFacing was just set to UP, so this always picks the vertical spacing.
		if (curFacing == Facing.LEFT || curFacing == Facing.RIGHT)
		    distToGridPoint = grid.getSpacing().x;
		else
		    distToGridPoint = grid.getSpacing().y;
		
		canMove = true;
		fromPoint = grid.getPoints()[lastGridPointX, lastGridPointY];
		toPoint = grid.getPoints()[nextGridPointX, nextGridPointY];
		
		cam = GameObject.Find("Main Camera").GetComponent<Camera>();
	}

	/// <summary>
	/// Drops every vertex and edge, so later loops are found only among steps taken after the
	/// clear.
	/// </summary>
	public void clearGraph()
	{
	    graph.Clear();
	}
	
	private void setRotation()
	{
	    if (toPoint != null)
	    {
    	    Vector2 diff = toPoint.Position - fromPoint.Position;
    	    // A zero difference keeps the last rotation instead of snapping to angle 0.
    	    if (diff != Vector2.zero)
    	    {
        	    // 0 degrees faces +x; moving up gives 90.
        	    float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        	    transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
          }
	    }
	}
	
	public Facing getFacing()
	{
	    return curFacing;
	}
	
	public float getDistanceToGridPoint()
	{
	    return distToGridPoint;
	}
	
	public int getLastGridPointX()
	{
	    return lastGridPointX;
	}
	public int getLastGridPointY()
	{
	    return lastGridPointY;
	}
	public int getNextGridPointX()
	{
	    return nextGridPointX;
	}
	public int getNextGridPointY()
	{
	    return nextGridPointY;
	}
	

    /*
     * Ray-casting test for whether a point lies inside the polygon formed by the cycle nodes
     */
    static bool IsPointInPolygon(List<GridPoint> cycleNodes, GridPoint testPoint)
    {
	    // Even-odd rule: each edge crossed by a ray going left from testPoint flips the result, so
	    // the answer relies on cycleNodes running in order around the loop.
	    bool result = false;
	    // j trails i by one and starts at the last node, so the closing edge from last to first is
	    // tested too; an empty list returns false.
	    int j = cycleNodes.Count()-1;
	    for (int i=0; i < cycleNodes.Count(); i++)
	    {
		    // The half-open < and >= test counts a vertex lying exactly at testPoint's height once
		    // and rejects horizontal edges, so the division below never divides by zero.
		    if (cycleNodes[i].Position.y < testPoint.Position.y && 
		        cycleNodes[j].Position.y >= testPoint.Position.y || 
		        cycleNodes[j].Position.y < testPoint.Position.y && 
		        cycleNodes[i].Position.y >= testPoint.Position.y)
		    {
			    // x where the edge crosses testPoint's height; e.g. edge (0,0)-(4,8) at y = 2
			    // crosses at x = 1.
			    if (cycleNodes[i].Position.x + (testPoint.Position.y - cycleNodes[i].Position.y) / 
			        (cycleNodes[j].Position.y-cycleNodes[i].Position.y) * (cycleNodes[j].Position.x - cycleNodes[i].Position.x) < testPoint.Position.x)
			    {
				    result = !result;
			    }
		    }
		    j = i;
    	}
    	return result;
    }	
    
    /*
     * This detects the cycles that exist in the graph the player is creating
     */
    private void checkGraphCycles()
    {
        // DetectCycle only visits vertices with Index < 0; without this reset every vertex from
        // the previous step would be skipped and no new loop found.
        detector.reset(graph);
        StronglyConnectedComponentList<int> detected = detector.DetectCycle(graph);
        var cycles = detected.Cycles();
        
        // Cycles() counts only components with more than one vertex.
        if (cycles.Count() > 0)
        {
            GridSpring[] gridSprings = grid.getSprings();
            GridPoint currPoint;
            int width = grid.getPoints().GetLength(0);
            int height = grid.getPoints().GetLength(1);
            
            //Initialise nodes within graph
            List<GridPoint> cycleNodes = new List<GridPoint>();
            
            //This handles the case of independent cycles
            foreach (StronglyConnectedComponent<int> cycle in cycles)
            { 
                int minX = width+1;
                int maxX = -1;
                int minY = height+1;
                int maxY = -1;
                
                //Add all originally detected bound cycle points from the graph to the gridpoint nodes
                foreach (Vertex<int> n in cycle)
                {
                    currPoint = grid.getGridPoint(n.Value);
                    int col = grid.getColumn(n.Value);
                    int row = grid.getRow(n.Value);
                    if (col < minX)
                    {
                        minX = col;
                    }
                    if (col > maxX) 
                    {
                        maxX = col;
                    }
                    if (row < minY)
                    {
                        minY = row;
                    }
                    if (row > maxY) 
                    {
                        maxY = row;
                    }
                    
                    // cycleNodes is the membership list, in the component's stack-pop order.
                    cycleNodes.Add(currPoint);
                }

                // IsPointInPolygon needs the points in order around the loop, and the stack-pop
                // order is that only for one simple loop, not for loops that share points. So the
                // component's outer edge is walked: from its lowest, leftmost point, at each point
                // the rightmost turn that an edge of the component allows, until the first step
                // would be taken again.
                List<GridPoint> boundary = new List<GridPoint>();
                int[] stepX = { 1, 0, -1, 0 };
                int[] stepY = { 0, 1, 0, -1 };
                int start = cycle.Where(v => grid.getRow(v.Value) == minY).Min(v => v.Value);
                int at = start;
                // As if it had come up into start, so the first try is right, then up.
                int heading = 1;
                int firstHeading = -1;
                while (true)
                {
                    int next = heading;
                    GridPoint neighbour = null;
                    // Right turn, straight on, left turn, back.
                    for (int turn = 3; turn < 7; turn++)
                    {
                        next = (heading + turn) % 4;
                        int col = grid.getColumn(at) + stepX[next];
                        int row = grid.getRow(at) + stepY[next];
                        if (col < 0 || col >= width || row < 0 || row >= height)
                            continue;
                        neighbour = grid.getPoints()[col, row];
                        if (cycleNodes.Contains(neighbour) && cycle.Any(v =>
                            (v.Value == at && v.Dependencies.Any(w => w.Value == neighbour.nodeID)) ||
                            (v.Value == neighbour.nodeID && v.Dependencies.Any(w => w.Value == at))))
                            break;
                    }
                    if (at == start && next == firstHeading)
                        break;
                    if (firstHeading < 0)
                        firstHeading = next;
                    boundary.Add(grid.getGridPoint(at));
                    heading = next;
                    at = neighbour.nodeID;
                }

                //This calms all appropriate points bounded by the min
                //and the max that are either on the cycle or inside it.

                //Note that the dev took the bounding box approach to be able to efficiently
                //detect local bound points in relation to the points within the cycle
                for (int j = minY; j <= maxY; j++)
                {
                    for (int i = minX; i <= maxX; i++)
                    {
                        // Points are indexed [column, row].
                        currPoint = grid.getPoints()[i,j];
                        // Points on the loop are calmed directly; other points only if the
                        // ray-cast puts them inside.
                        if (cycleNodes.Contains(currPoint))
                        {
                            // Already-calm points are skipped, so springs are softened only when a
                            // point first becomes calm.
                            if (!currPoint.Calm)
                            {
                                currPoint.setCalm(true);
                                // The springs that Grid built at this point: its anchor, if any,
                                // and its links to the points to the left and below.
                                foreach (GridSpring spring in gridSprings)
                                {
                                    if (spring.x == i && spring.y == j)
                                    {
                                        spring.setStiffness(0.25f);
                                        spring.setDamping(0.25f);
                                    }
                                }
                            }
                        }
                        else if(IsPointInPolygon(boundary, currPoint))
                        {
                            if (!currPoint.Calm)
                            {
                                currPoint.setCalm(true);
                                // Same softening as for points on the loop.
                                foreach (GridSpring spring in gridSprings)
                                {
                                    if (spring.x == i && spring.y == j)
                                    {
                                        spring.setStiffness(0.25f);
                                        spring.setDamping(0.25f);
                                    }
                                }
                            }
                        }
                     }
                 }
                // Cleared per component so the next component's polygon holds only its own points.
                cycleNodes.Clear();
            }
        }
    }
    
    void Update ()
    {
		bool moveDetected = false;
		float gridCellLength;
		// Chosen from the facing at the start of the frame; it is also the divisor in the position
		// interpolation below.
		if (curFacing == Facing.LEFT || curFacing == Facing.RIGHT)
		    gridCellLength = grid.getSpacing().x;
		else
		    gridCellLength = grid.getSpacing().y;

        bool left = Input.GetKey("left");
        bool right = Input.GetKey("right");
        bool up = Input.GetKey("up");
        bool down = Input.GetKey("down");
		
		if (left || right || up || down)
		    moveDetected = true;
		// Mid-step, the arrow opposite to curFacing turns the player back; the arrow that counts is
		// the one the steps below take: right, then left, up, down.
		Facing held = right ? Facing.RIGHT : left ? Facing.LEFT : up ? Facing.UP : Facing.DOWN;
		bool turnsBack = (curFacing == Facing.LEFT && held == Facing.RIGHT ||
		    curFacing == Facing.RIGHT && held == Facing.LEFT || curFacing == Facing.UP && held == Facing.DOWN ||
		    curFacing == Facing.DOWN && held == Facing.UP);
		
		//If player is ready to receive new direction input
		if (reachedGridPoint)
		{
		    canMove = true;
			if (moveDetected)
			{
				int lengthX = grid.getPoints().GetLength(0);
				int lengthY = grid.getPoints().GetLength(1);

				// With several arrows held, right wins, then left, up, down.
				if (right)
				{
				    curFacing = Facing.RIGHT;
					if (lastGridPointX < lengthX-1)
					{
        				reachedGridPoint = false;	
        				nextGridPointX = lastGridPointX+1;
        				nextGridPointY = lastGridPointY;
					}
					else
					{
					    // At the border the step is refused; a null toPoint makes setRotation keep
					    // the current heading.
					    canMove = false;
					    toPoint = null;
					}
				}
				else if (left)
				{
				    curFacing = Facing.LEFT;
					if (lastGridPointX > 0)
					{
    				    reachedGridPoint = false;	
				        nextGridPointX = lastGridPointX-1;
				        nextGridPointY = lastGridPointY;
					}
					else
					{
					    canMove = false;
					    toPoint = null;
					}
				}
				else if (up)
				{
				    curFacing = Facing.UP;
					if (lastGridPointY < lengthY-1)
					{
					    reachedGridPoint = false;	
					    nextGridPointX = lastGridPointX;
					    nextGridPointY = lastGridPointY+1;
					}
					else
					{
					    canMove = false;
					    toPoint = null;
					}

				}
				else if (down)
				{
				    curFacing = Facing.DOWN;
					// Check to make sure we're not on the bottom row
					if (lastGridPointY > 0)
					{
					    reachedGridPoint = false;	
					    nextGridPointX = lastGridPointX;
					    nextGridPointY = lastGridPointY-1;
					}
					else
					{
					    canMove = false;
					    toPoint = null;
					}
				}

				if (canMove)
				{
				    // Start the new step a full cell away and apply this frame's movement at once,
				    // so the first frame is not a standstill.
				    distToGridPoint = gridCellLength;
				    fromPoint = grid.getPoints()[lastGridPointX, lastGridPointY];
				    toPoint = grid.getPoints()[nextGridPointX, nextGridPointY];
                    distToGridPoint -= speed * Time.deltaTime;
			    }
			    else
			    {
			        //We want to stop the collider from moving all.
			        fromPoint = toPoint;			   
			    }
			}
			// prevFacing keeps the facing of the step until the next one, so a turn back mid-step
			// shows as prevFacing != curFacing.
			prevFacing = curFacing;
		}
		/*
		 * If player keeps moving in the same direction, advance towards the next grid point.
		 */
		else if (prevFacing == curFacing && moveDetected != false && !turnsBack)
		{
		    reachedGridPoint = false;
			distToGridPoint -= speed * Time.deltaTime;
			// A small tolerance rather than zero lets float error from deltaTime steps still end
			// the step.
			if (distToGridPoint <= 0.001f)
			{
				reachedGridPoint = true;
				
				/*
				 * This seeks out the nodes in the graph, and in the process builds
				 * the game board, mapping grid intersections into the graph.
				 * Cycles detected claim calm springs
				 */
				bool fromAdded = false;
				bool toAdded = false;
				Vertex<int> from = null;
				Vertex<int> to = null;
				// There is at most one vertex per nodeID, since new vertices are created only when
				// this search finds none.
				foreach (var v in graph)
				{
				    if (v.Value == fromPoint.nodeID)
				    {
				        from = v;
				    }
				    else if (v.Value == toPoint.nodeID)
				    {
				        to = v;
				    }
				    
				    if (from != null && to != null)
				        break;
				}

				if (from == null)
				{
				    from = new Vertex<int>(fromPoint.nodeID);
				    fromAdded = true;
				}
				if (to == null)
				{
				    to = new Vertex<int>(toPoint.nodeID);
				    toAdded = true;
				}
				
				// Walking an edge already in the graph adds no duplicate dependency.
				bool contained = false;
				foreach (var r in from.Dependencies)
				{
				    if (r.Value == to.Value)
				    {
				        contained = true;
				    }
				}
				// Walking back over the last edge adds the reverse edge, giving a two-vertex
				// component that Cycles() reports.
				if (!contained)
				    from.Dependencies.Add(to);
				    
				if (fromAdded)
				    graph.Add(from);
				if (toAdded)
				    graph.Add(to);
				
				checkGraphCycles();
				
				//This updates the previous graphdot to the next
				lastGridPointX = nextGridPointX;
				lastGridPointY = nextGridPointY;
				fromPoint = toPoint;
			}
		}
		/*
		 * If player signals for opposite direction, slow down until we reach the graphdot.
		 */
		else if (moveDetected)
		{
			canMove = false;
			Facing facing;
            if (right)
            {
				facing = Facing.RIGHT;
            }
            else if (left)
            {
				facing = Facing.LEFT;
            }
            else if (up)
            {
				facing = Facing.UP;
            }
            else
            {
				facing = Facing.DOWN; 
            }
			
			if ((prevFacing == Facing.LEFT && facing == Facing.RIGHT) ||
			    (prevFacing == Facing.RIGHT && facing == Facing.LEFT) ||
			    (prevFacing == Facing.UP && facing == Facing.DOWN) ||
			    (prevFacing == Facing.DOWN && facing == Facing.UP))
			{
			    canMove = true;
			    curFacing = facing;
                distToGridPoint += speed * Time.deltaTime;
                if (distToGridPoint >= gridCellLength)
                {
                    reachedGridPoint = true;
                    distToGridPoint = 0f;
                    // Back at the last point, so that is where the player stands.
                    nextGridPointX = lastGridPointX;
                    nextGridPointY = lastGridPointY;
                }
            }
		}
		
		//Interpolate the position between the last and the next grid point
		gridPoints = grid.getPoints();
	    
        // t = 1 - distToGridPoint / gridCellLength: a full cell left gives 0 (at the last point),
        // none left gives 1; e.g. spacing 40 with 10 left gives 0.75.
        Vector2 tmp = Vector2.Lerp(gridPoints[lastGridPointX, lastGridPointY].Position,gridPoints[nextGridPointX,nextGridPointY].Position,1-distToGridPoint/gridCellLength);
        // Dividing by the screen size turns Position into viewport coordinates, so Position is in
        // screen pixels; e.g. x = 480 on a 960-wide screen gives 0.5.
        Vector3 point = new Vector3(tmp.x/Screen.width, tmp.y/Screen.height, 0);
        Vector3 myLoc = cam.ViewportToWorldPoint(point);
        transform.position = new Vector3(myLoc.x, myLoc.y, zPos);

        //Rotate to face the direction of movement
        setRotation();
	}
}
