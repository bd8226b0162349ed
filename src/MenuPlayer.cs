/*
 * Drives the menu player's kick animation. AnimStart moves the player to the world origin and
 * plays the clip. Update sets the clip speed from the curve over the time since start, until the
 * curve gives zero or less. After that, once kickBall is set, it ramps the speed up to 1. KickBall
 * stops the ball's animation, plays its particles and shot sound, and tweens it away.
 */
using UnityEngine;

public class MenuPlayer : MonoBehaviour {
    
    public AnimationCurve curve;
    private Animation anim;
    public bool animState;
    private float startTime;
    private float animTime;
    public bool kickBall;
    public GameObject ball;
    private float animSpeed;
    public bool BallKicked = false;
    
    void Awake(){
        anim = animation;
        anim.Stop();
        animState = true;
        kickBall = false;
        BallKicked = false;
        AnimStart();
    }
    
    public void AnimStart(){
        startTime   = Time.time;
        transform.position = Vector3.zero; 
        
        animState   = true;
        kickBall    = false;
        animSpeed   = 0;
        
        BallKicked = false;
        
        animation.Play("SP Menu Sut Edited");
    }
	
	void Update () {
        if(animState){
            animTime = Time.time - startTime;
            // Once the curve is zero or below, the clip keeps its last positive speed until
            // kickBall is set.
            if(curve.Evaluate(animTime) > 0){
                animSpeed = curve.Evaluate(animTime);
                anim["SP Menu Sut Edited"].speed = animSpeed;
            }else{
                animState = false;
            }
        }else if(kickBall){
            // The speed rises 2 per second from its current value; starting at 0 it reaches 1
            // after half a second.
            animSpeed += Time.deltaTime * 2f;
            animSpeed = Mathf.Min(1, animSpeed);
            anim["SP Menu Sut Edited"].speed = animSpeed;
        }
    }
    public void KickBall(){
        ball.animation.enabled = false;
        BallKicked = true;
        ball.transform.Find("particle").particleSystem.Play();
        // This needs a scene object named SoundManager that has a SoundManager component.
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(GameObject.Find("SoundManager").GetComponent<SoundManager>().shotSound, 1f);
        // The ball moves to this position in 0.15 seconds.
        TweenPosition.Begin(ball,0.15f,new Vector3(-0.25f,0.6f,-2.5f));
    }
}
