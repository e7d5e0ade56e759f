using UnityEngine;

public class GameGUI : MonoBehaviour {
	
	//References to Game Objects in the scene
	Player player;
	Grid grid;
	
	// Use this for initialization
	void Awake () {
		// Throws if no objects named Player or Grid exist in the scene.
		player = GameObject.Find("Player").GetComponent<Player>();
		grid = GameObject.Find("Grid").GetComponent<Grid>();
	}
	
	void Start(){
	}
	void Update(){
	}
	
	void OnGUI () {
	}
}
