/*
 * Draws the Grid's points as a lattice of GL lines after the camera renders, with thicker major
 * lines every third row and column and white border lines. Awake builds a hidden blended line
 * material and finds the object named Grid. OnPostRender then reads the point array each frame,
 * sets up an orthographic 0..1 projection once, and draws the segments from each point to its left
 * and lower neighbours. Pixel positions are divided by the screen size to fit that projection.
 */
using UnityEngine;

public class GridDrawer : MonoBehaviour
{
	Grid grid;
	GridPoint[,] gridPoints;
	
	Material lineMaterial;
	
	//Styling
	public Color majorColour;
	public Color minorColour;
	/// <summary>
	/// Lines and area quads sit at different z values, so the depth test decides which is drawn
	/// over the other.
	/// </summary>
	public float zPosGridLine = -2f;
	public float zPosGridArea = -1f;
	void Awake() {
		// The shader writes depth and alpha-blends vertex colours, so a GL.Color with alpha below
		// 1 draws translucent.
		lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
                "SubShader {" +
                "Tags { \"RenderType\"=\"Opaque\" } " +
                "Pass { " +
                "ZWrite On ZTest LEqual Cull Off Fog { Mode Off } " +
                "BindChannels { " +
                "Bind \"vertex\", vertex Bind \"color\", color }   " +
                "Blend SrcAlpha OneMinusSrcAlpha} } }");
 		lineMaterial.hideFlags = HideFlags.HideAndDontSave;
        lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		grid = GameObject.Find("Grid").GetComponent<Grid>();
	}
	
	// The material and shader are hidden and never saved, so nothing but this frees them.
	void OnDestroy() {
		DestroyImmediate(lineMaterial.shader);
		DestroyImmediate(lineMaterial);
	}
	
	void DrawLineSegment(Vector2 p1, Vector2 p2, Color colour, int thickness)
	{
		if (lineMaterial==null) return;
		// This is half the thickness as a fraction of screen width: 3 pixels on an 800-wide screen
		// gives 0.001875.
		var offset = 1f/Screen.width*thickness*0.5f;
		if(thickness == 1){
			GL.Begin( GL.LINES );
			GL.Color(colour);
			float x1 = p1.x/Screen.width;
			float y1 = p1.y/Screen.height;
			float x2 = p2.x/Screen.width;
			float y2 = p2.y/Screen.height;
	        GL.Vertex( new Vector3(x1,y1, zPosGridLine) );
	        GL.Vertex( new Vector3(x2,y2, zPosGridLine) );
	 	}else{
	 		GL.Begin (GL.QUADS);
	 		GL.Color(colour);
	        // The swapped components give (dy, -dx) of the segment in pixels, a vector
	        // perpendicular to it. The quad extends that far on each side.
	        var line = (new Vector3(p2.y, p1.x, zPosGridLine) - new Vector3(p1.y, p2.x, zPosGridLine)).normalized * offset;
	        var pos1 = new Vector3(p1.x/Screen.width, p1.y/Screen.height, zPosGridLine);
	        var pos2 = new Vector3(p2.x/Screen.width, p2.y/Screen.height, zPosGridLine);
	        GL.Vertex(pos1 - line);
	        GL.Vertex(pos1 + line);
	        GL.Vertex(pos2 + line);
	        GL.Vertex(pos2 - line);
	    }
		GL.End();
	}
	
	/// <summary>
	/// Corners must go around the quad in order.
	/// </summary>
	void DrawQuad(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, Color colour){
		if (lineMaterial==null) return;
		GL.Begin (GL.QUADS);
		GL.Color(colour);

        var pos1 = new Vector3(p1.x/Screen.width, p1.y/Screen.height, zPosGridArea);
        var pos2 = new Vector3(p2.x/Screen.width, p2.y/Screen.height, zPosGridArea);
        var pos3 = new Vector3(p3.x/Screen.width, p3.y/Screen.height, zPosGridArea);
        var pos4 = new Vector3(p4.x/Screen.width, p4.y/Screen.height, zPosGridArea);
        GL.Vertex(pos1);
        GL.Vertex(pos2);
        GL.Vertex(pos3);
        GL.Vertex(pos4);
		GL.End();
	}
	void OnPostRender()
	{
		if(grid != null){
			DrawGrid();
		}
	}
	
	void DrawGrid(){
		// The points are re-read every frame, and the null check covers a grid whose Start has not
		// yet run.
		gridPoints = grid.getPoints();
		if(gridPoints != null){
			int columns = gridPoints.GetLength(0);
			int rows = gridPoints.GetLength(1);
			Color colour;
			int thickness;
			GL.PushMatrix();
	    	// SetPass and LoadOrtho run once for all segments. DrawLineSegment only opens and
	    	// closes its own GL.Begin block.
	    	lineMaterial.SetPass(0);
			GL.LoadOrtho();
			for(int y = 0; y < rows; y++){
				for(int x = 0; x < columns; x++){
					Vector2 pos;
					Vector2 xPos = new Vector2(0, 0);
					Vector2 yPos = new Vector2(0, 0);
					Vector2 xyPos = new Vector2(0, 0);
					Vector2 innerPos = new Vector2(0, 0);
					GridPoint tmpPoint = null;
					GridPoint xPoint = null;
					GridPoint yPoint = null;
					GridPoint xyPoint = null;
					tmpPoint = gridPoints[x, y];
					pos = tmpPoint.Position;
					//Horizontal lines
					if(x > 0) {
						xPoint = gridPoints[x-1, y];
						xPos = xPoint.Position;
					}
					//Vertical lines
					if(y > 0) {
						yPoint = gridPoints[x, y-1];
						yPos = yPoint.Position;
						if(x > 0) {
							xyPoint = gridPoints[x-1, y-1];
							xyPos = xyPoint.Position;
						}
					}
					
					// The cell to the lower left of this point is filled yellow only when all four
					// corners are calm. The corners are passed in order around the cell.
					if(xPoint != null && xyPoint != null && yPoint != null && xPoint.Calm && xyPoint.Calm && yPoint.Calm && tmpPoint.Calm){
						colour = Color.yellow;
						DrawQuad(xyPos, yPos, pos, xPos, colour);
					}
					if(x > 0) {
						// Rows with y % 3 == 1 are major lines, 3 pixels thick in majorColour. The
						// first and last rows are white but keep the thickness their index gives
						// them.
						if(y % 3 == 1) thickness = 3;
						else thickness = 1;
						if(y == 0 || y == rows-1) colour = Color.white;
						else colour = (y % 3 == 1) ? majorColour : minorColour;
						DrawLineSegment(xPos, pos, colour, thickness);
					}
					//Vertical lines
					if(y > 0) {
						if(x % 3 == 1) thickness = 3;
						else thickness = 1;
						if(x == 0 || x == columns-1) colour = Color.white;
						else colour = (x % 3 == 1) ? majorColour : minorColour;
						DrawLineSegment(yPos, pos, colour, thickness);
					}
				}
			}
			GL.PopMatrix();
		}
	}
}
