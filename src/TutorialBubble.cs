using UnityEngine;

public class TutorialBubble : MonoBehaviour {
	public Transform targetTrans;
	public Vector3 targetOffset;
	public TextMesh textString;
	private bool bDisappeared=false;

	// Use this for initialization
	void Start () {
		if(targetTrans==null){//in case the target is removed.
			// Throws if no object named "head" exists.
			targetTrans=GameObject.Find("head").transform;
		}
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 tmpVec3 = targetTrans.position+targetOffset;
		// X is pinned to 0, so the bubble follows only height and depth.
		transform.position=new Vector3(0,tmpVec3.y,tmpVec3.z);
		
		if(Camera.main.GetComponent<Controller>().bDead){//remove when player dies to keep things tidy.
			Destroy(this.gameObject);
		}		
	}
	public void Disappear(){//method to make this shrink then disappear.
		if(!bDisappeared){
			bDisappeared=true;
			// Destroyed after 0.15 seconds, while ScaleToSize shrinks it; the flag stops repeat
			// calls stacking components.
			Destroy(this.gameObject,0.15f);
			gameObject.AddComponent<ScaleToSize>();
			gameObject.GetComponent<ScaleToSize>().bShrink=true;
			gameObject.GetComponent<ScaleToSize>().fScaleSpeed=25f;
		}
	}
}
