/*
 * Animates one wall player. On start it loads a skin texture chosen by playerNo, scales the player
 * by playerNo and plays a random idle clip. Each physics step it estimates how soon the ball
 * arrives, and when that is under half a second it crossfades once into a reaction clip. Idle and
 * action clips pair up by index. Idles 0 to 3 may instead switch to one of the extra action clips
 * 16 to 19.
 */
using UnityEngine;
using System;

public class WallPlayer : MonoBehaviour{
    public int playerNo;
    public Renderer skinRenderer;
    public Transform ballTransform;
    public Rigidbody ballRigidBody;
    
    
    private Transform _transform;
    private Animation _animation;
    private bool action;
    private int currentAnim = -1;
    private string[] WPIdleAnims = new string[]{"BP Bekleme 1a","BP Bekleme 1","BP Bekleme 2a","BP Bekleme 2","BP Bekleme 3a","BP Bekleme 3","BP Bekleme 4a","BP Bekleme 4","BP Bekleme 5a","BP Bekleme 5","BP Bekleme 6a","BP Bekleme 6","BP Bekleme 7a","BP Bekleme 7","BP Bekleme 8a","BP Bekleme 8"};
    private string[] WPActionAnims = new string[]{"BP Hareket 1a","BP Hareket 1","BP Hareket 2a","BP Hareket 2","BP Hareket 3a","BP Hareket 3","BP Hareket 4a","BP Hareket 4","BP Hareket 5a","BP Hareket 5","BP Hareket 6a","BP Hareket 6","BP Hareket 7a","BP Hareket 7","BP Hareket 8a","BP Hareket 8","BP Hareket 11a","BP Hareket 11","BP Hareket 22a","BP Hareket 22"};
    
    void Start () {
        _transform = transform;
        _animation = animation;
        // The skin texture goes on the renderer's second material and is loaded from
        // Texture/wp_skin_ followed by playerNo.
        skinRenderer.materials[1].SetTexture("_MainTex", Resources.Load("Texture/wp_skin_"+playerNo) as Texture);
        // Example: playerNo 0 gives scale 0.9, and playerNo 5 gives 1.05.
        float selfScale = 0.9f + (playerNo * 0.03f);
        _transform.localScale = new Vector3(selfScale, selfScale, selfScale);
        
        // The integer Range excludes its maximum, so idle indices 0 to 14 are picked and index 15
        // is never used.
        currentAnim = UnityEngine.Random.Range(0, 15);
        _animation.Play(WPIdleAnims[currentAnim]);
    }
    
    void FixedUpdate () {
        if(ballTransform != null){
            float distance = Vector3.Distance(_transform.position, ballTransform.position);
            if(distance > 0){
                if(ballRigidBody.velocity.z > 0){
                    // The straight-line distance is divided by the z speed alone; for example, 4
                    // units at 10 units per second gives 0.4 s, which triggers.
                    float timeToShoot = distance / ballRigidBody.velocity.z;
                    if(timeToShoot < 0.5f && !action){
                        int willPlayAnim = currentAnim;
                        
                        
                        // Each of the first four idles has an even chance of switching to the
                        // matching extra action at index 16 to 19.
                        if(currentAnim == 0)
                            willPlayAnim = (UnityEngine.Random.value > 0.5f) ? 0 : 16;
                        
                        if(currentAnim == 1)
                            willPlayAnim = (UnityEngine.Random.value > 0.5f) ? 1 : 17;

                        if(currentAnim == 2)
                            willPlayAnim = (UnityEngine.Random.value > 0.5f) ? 2 : 18;
                        
                        if(currentAnim == 3)
                            willPlayAnim = (UnityEngine.Random.value > 0.5f) ? 3 : 19;                        
                        
                        
                        _animation.CrossFade(WPActionAnims[willPlayAnim], 0.2f);
                        
                        // action is never cleared here, so each player reacts only once.
                        action = true;
                    }
                }
            }
        }
    }
}
