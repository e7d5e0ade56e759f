/*
 * Keeps a list of ILineCreator objects and, after the camera on this GameObject renders, draws
 * each one's polyline with its own colour, width and material. A width of 1 is drawn as GL lines,
 * and wider lines as one quad per segment, offset sideways by half the width as a fraction of
 * screen width.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineDrawer : MonoBehaviour
{
	protected List<ILineCreator> overlayDrawers;
	protected Camera cam;
	protected Object[] points;
	void Awake(){
		overlayDrawers = new List<ILineCreator>();
		cam = this.GetComponent<Camera>();
	}
	public void addOverlayLineDrawer(ILineCreator drawer){
		// The same drawer can be added twice and is then drawn twice. Remove takes out one entry.
		overlayDrawers.Add(drawer);
	}
	
	public void removeOverlayLineDrawer(ILineCreator drawer){
		overlayDrawers.Remove(drawer);
	}
	void OnPostRender()
	{
		//Draw the overlay lines
		foreach (ILineCreator drawer in overlayDrawers){
			DrawOverlayLine(drawer.getLineColour(), drawer.getLineWidth(), drawer.getMaterial(), drawer.getPoints());
		}
	}
	
	private void DrawOverlayLine(Color lineColour, int lineWidth, Material lineMaterial, Vector3[] points){
	
		if (lineMaterial==null || points == null || points.Length < 2) return;
		//Setup pre-draw
		int length = points.Length-1;
		var offset = 1f/Screen.width*lineWidth*0.5f;

		lineMaterial.SetPass(0);
		
		if(lineWidth == 1){	//if lineWidth is 1, draw normal lines
			GL.Begin( GL.LINES );
			GL.Color(lineColour);
			//Draw
			for(int i = 0; i < length; i++){
		        // Points go straight to GL.Vertex, so they are in whatever space the matrices
		        // current at OnPostRender give them.
		        GL.Vertex(points[i]);
		        GL.Vertex(points[i+1]);
		    }
		}else{	//draw quads instead
	 		GL.Begin (GL.QUADS);
	 		GL.Color(lineColour);
			//Draw
			for(int i = 0; i < length; i++){
		        // Swapping the components gives a vector perpendicular to the segment in x and y,
		        // and the z terms cancel.
		        var line = (new Vector3(points[i+1].y, points[i].x, points[i].z) - new Vector3(points[i].y, points[i+1].x, points[i].z)).normalized * offset;
		        GL.Vertex(points[i] - line);
		        GL.Vertex(points[i] + line);
		        GL.Vertex(points[i+1] + line);
		        GL.Vertex(points[i+1] - line);
		    }
	    }
		GL.End();
    }
    
	private void DrawViewportLine(Color lineColour, int lineWidth, Material lineMaterial, Vector2[] points){
		
		if (lineMaterial==null || points == null || points.Length < 2) return;
		// Viewport points are placed just past the near clip plane and turned into world positions
		// through the camera.
		float near = cam.nearClipPlane+0.00001f;
		int length = points.Length-1;
		var offset = 1f/Screen.width*lineWidth*0.5f;

		lineMaterial.SetPass(0);
		
		if(lineWidth == 1){
			GL.Begin( GL.LINES );
			GL.Color(lineColour);
			for(int i = 0; i < length; i++){
		        GL.Vertex(cam.ViewportToWorldPoint(new Vector3(points[i].x,points[i].y, near)));
		        GL.Vertex(cam.ViewportToWorldPoint(new Vector3(points[i+1].x,points[i+1].y, near)));
		    }
		}else{
	 		GL.Begin (GL.QUADS);
	 		GL.Color(lineColour);
			for(int i = 0; i < length; i++){
		        // The sideways offset is computed in viewport space before conversion, so the
		        // width is relative to the viewport.
		        var line = (new Vector3(points[i+1].y, points[i].x, near) - new Vector3(points[i].y, points[i+1].x, near)).normalized * offset;
		        var pos1 = new Vector3(points[i].x,points[i].y, near);
		        var pos2 = new Vector3(points[i+1].x,points[i+1].y, near);
		        GL.Vertex(cam.ViewportToWorldPoint(pos1 - line));
		        GL.Vertex(cam.ViewportToWorldPoint(pos1 + line));
		        GL.Vertex(cam.ViewportToWorldPoint(pos2 + line));
		        GL.Vertex(cam.ViewportToWorldPoint(pos2 - line));
		    }
	    }
		GL.End();
    }
}
