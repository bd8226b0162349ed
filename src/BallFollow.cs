using UnityEngine;

public class BallFollow : MonoBehaviour {
	
	public Transform ball;
	public Transform target;
	
	bool follow;
	
	Transform _transform;
	
	void Awake()
	{
		//cache the transform, it's much faster
		_transform = transform;
	}

	public void FollowBall(bool state)
	{
		follow = state;
		// Aims once here, since Update aims only while following.
		if(!follow) { _transform.LookAt(target); }
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(follow)
		{
			// Closes 2×deltaTime of the gap to the ball's ground point each frame, about 3% at 60
			// fps.
			_transform.position = Vector3.Lerp(_transform.position, new Vector3(ball.position.x, 0f, ball.position.z), Time.deltaTime*2);
			_transform.LookAt(target);
		}
	}
}
