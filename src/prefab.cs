using UnityEngine;

public class prefab : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Looks up objects named Cup0 to Cup116 and checks them for the Cups tag.
		for(int i=0;i<117;i++)
		{
			GameObject cup =GameObject.Find("Cup"+ i);
			if (cup != null && cup.CompareTag("Cups"))
			{
			}

		}
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
