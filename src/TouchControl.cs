using UnityEngine;
public class TouchControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Screens wider than 2000 pixels run fullscreen at half the current resolution.
		if(Screen.width>2000)Screen.SetResolution(Screen.currentResolution.width/2,Screen.currentResolution.height/2,true);//helpful for high resolution screens.
		Application.targetFrameRate = 60;
	}
	
	// Update is called once per frame
	void Update () {
		if(Camera.main.GetComponent<Controller>()){
			int touchCount=Input.touchCount;
			for(int i=0;i<touchCount;i++){
				int gcMask =(1<<9); //ground layer bit-mask.
				Ray ray = Camera.main.ScreenPointToRay (Input.GetTouch(i).position);
				RaycastHit hit;
				// Only ground colliders on layer 9 with a tag count; untagged ground is ignored.
				if(Physics.Raycast (ray, out hit, Mathf.Infinity, gcMask)  && hit.collider.tag!="Untagged"){
					// A "Left" tap kicks the left foot and relaxes the right lower leg; any other
					// tag does the reverse.
					if(hit.collider.tag=="Left"){
						Camera.main.GetComponent<Controller>().LeftFoot();//foot method means always impulses upward.
					}else{
						Camera.main.GetComponent<Controller>().LowerLegLeft();
					}
					if(hit.collider.tag=="Right"){
						Camera.main.GetComponent<Controller>().RightFoot();
					}else{
						Camera.main.GetComponent<Controller>().LowerLegRight();
					}
				}
			}
			// With no touches both lower legs are relaxed every frame.
			if(touchCount<=0){
				Camera.main.GetComponent<Controller>().LowerLegLeft();
				Camera.main.GetComponent<Controller>().LowerLegRight();
			}
		}
	}
}
