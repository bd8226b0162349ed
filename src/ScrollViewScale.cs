/*
 * Shrinks drag-drop children each frame by how far their x position is from this view's x
 * position, in units of 570.
 */
using UnityEngine;

public class ScrollViewScale : MonoBehaviour {
	public UIDragDropItem[] allChildren;
	
	void Start () {
	}

	void LateUpdate () {  
		allChildren = gameObject.GetComponentsInChildren<UIDragDropItem>();
		foreach (UIDragDropItem child in allChildren){
			// E.g. view x 0 and child x 285 give 0.5, so the scale becomes 1 - 0.5/8 = 0.9375; at
			// exactly 0 or at 2 and beyond the previous scale is kept.
			float length = Mathf.Abs(Mathf.Abs(transform.localPosition.x) - Mathf.Abs(child.transform.localPosition.x)) / 570 ;
			if(length > 0 && length < 2) {
				child.transform.localScale = new Vector3(1 - length / 8,1 - length / 8,1);
			}
		}
	}
}
