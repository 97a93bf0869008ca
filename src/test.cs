using UnityEngine;

public class test : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Checked every frame while held, so the clip restarts on each frame.
		if(Input.GetMouseButton (1)){
			GetComponent<Animation>()["test"].speed = 1;
				GetComponent<Animation>().Play ("test");
			
		}
		if(Input.GetMouseButtonDown (0)){
			// Negative speed plays backward, so time is set to the end first or nothing would
			// play; only on the press, so a held button lets it run back.
			GetComponent<Animation>()["test"].speed= -1;
			GetComponent<Animation>()["test"].time = GetComponent<Animation>()["test"].length;
				GetComponent<Animation>().Play ("test");

		}
	}
}
