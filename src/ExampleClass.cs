using UnityEngine;
public class ExampleClass : MonoBehaviour {
 public Material mat;
 Vector3 startVertex;
 Vector3 mousePos;
 bool drawline;
 void Update()
  {
  mousePos = Input.mousePosition;//record mouse position
 if (Input.GetMouseButtonDown(0))
 {//record our starting vertex
 // Stored as a fraction of the screen (0 to 1), the space GL.LoadOrtho uses; x = 480 on a 960-wide
 // screen gives 0.5.
 startVertex = new Vector3(mousePos.x / Screen.width, mousePos.y / Screen.height, 0);
 }
 if (Input.GetMouseButton(0)) drawline = true;//are we drawing
 else drawline = false;
 }
 void OnGUI()
 {
 if (drawline) {//print start and end position
 GUI.Label(new Rect(5, 5, 150, 20), "Start: " + startVertex.ToString());
 GUI.Label(new Rect(5, 25, 150, 20), "End: " + mousePos.ToString());
 }
 }

 void OnPostRender()
 {
 
 if (!mat) {
 Debug.LogError("Please Assign a material on the inspector");
 return;
 }
 //now draw gl lines between start and end position
 if (drawline)
 {
 GL.PushMatrix();
 mat.SetPass(0);

// After LoadOrtho, 0 to 1 spans the screen, so the end vertex is divided by screen size too.
GL.LoadOrtho();
 GL.Begin(GL.LINES);

 GL.Color (Color.white);
 GL.Vertex ( startVertex );
 GL.Vertex ( new Vector3( mousePos.x / Screen.width, mousePos.y / Screen.height, 0 ) );

GL.End();
 GL.PopMatrix();
 }

}
}
