using UnityEngine;

public class AdsScript : MonoBehaviour {
	
	public bool animate = true;	//feel free to turn this off if you have a nasty FPS reduction. It's fun, but not THAT fun.
	
	float frame;
	
	public Material adsMaterial;
	
	// Update is called once per frame
	void Update () 
	{
		if(animate)
		{
			// Scrolls one full texture width every 20 seconds (0.05 × 20 = 1), then wraps.
			frame = (0.05f * Time.time) % 1;
			
			adsMaterial.SetTextureOffset("_MainTex", new Vector2(frame, 0f));
		}
	}
}
