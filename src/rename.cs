/*
 * Each frame, every child tagged "Cups" is renamed "Cup" plus its child index plus start, so child
 * 0 becomes Cup15 by default.
 */
using UnityEngine;

public class rename : MonoBehaviour {
	public int start = 15;

	void Update () {
	
		for (int i=0;i<transform.childCount;i++){
			GameObject go = transform.GetChild (i).gameObject;	
			
			if(go.CompareTag("Cups")){
				
				go.name = "Cup" + (i + start);
				
			}
		}



	}
	

}
