/*
 * Moves a shadow object under its parent ball every physics step, with the placement set by the
 * current stadium. In stadiums 2 and 3 it sits straight below, grows with height and fades: at
 * height 0.5 the scale is 0.68 and the alpha 0.3. The other stadiums shift it diagonally by the
 * ball's height, with no scaling or fading.
 */
using UnityEngine;

public class BallShadow : MonoBehaviour {
	
	Transform thisTransform;
	Transform ball;
	
	Renderer thisRenderer;
	
	void Start () 
	{
		ball = transform.parent.transform;
		thisTransform = transform;
		thisRenderer = renderer;
	}
	
	void FixedUpdate () 
	{
		
		if(Setting.currentStadium==2 || Setting.currentStadium==3)
		{
			thisTransform.position = new Vector3(ball.position.x, 0.01f, ball.position.z);
			thisTransform.eulerAngles = new Vector3(0f, 0f, 0f);
			thisTransform.localScale = new Vector3(ball.position.y*1.3f+0.03f, ball.position.y*1.3f+0.03f, ball.position.y*1.3f+0.03f);
			
			thisRenderer.material.color = new Color(thisRenderer.material.color.r, thisRenderer.material.color.g, thisRenderer.material.color.b, 0.8f - ball.position.y);	
		}
		else if(Setting.currentStadium==1)
		{
			thisTransform.position = new Vector3(ball.position.x - ball.position.y, 0.01f, ball.position.z + ball.position.y);
			thisTransform.eulerAngles = new Vector3(0f, 0f, 0f);
		}
		else
		{
			thisTransform.position = new Vector3(ball.position.x+ball.position.y - 0.1f, 0.01f, ball.position.z - ball.position.y);
			thisTransform.eulerAngles = new Vector3(0f, 0f, 0f);
		}
	}
}
