/*
 * Spins its object 0.1 degrees per frame about its local Y axis.
 */
using UnityEngine;

public class BallRotate : MonoBehaviour{
    
    private Transform _transform;
    
    void Start () {
        _transform = transform;
    }
    
    
	void Update () {
        _transform.Rotate(0.0f,0.1f, 0.0f);
	}
}
