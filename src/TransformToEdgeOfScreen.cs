/*
 * Places this object once at startup at a set viewport fraction from the left or right screen
 * edge, keeping its viewport height and camera depth.
 */
using UnityEngine;
public class TransformToEdgeOfScreen : MonoBehaviour {
	public bool bAlignToLeft=true;
	public float fOffSet=0.5f;
	// Use this for initialization
	void Start () {
		Vector3 tmpVec3 = Camera.main.WorldToViewportPoint(transform.position);
		if(bAlignToLeft){
			tmpVec3.x=fOffSet;
		}else{
			// Mirrors the offset from the right edge; for example, 0.1 gives viewport x 0.9.
			tmpVec3.x=1-fOffSet;
		}		
		transform.position=Camera.main.ViewportToWorldPoint(tmpVec3);
	}
}
