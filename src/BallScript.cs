/*
 * Gives the ball its store texture and its effects, turns them on for a shot and off on reset, and
 * plays impact sounds by what the ball hits. Setting the currentBall property in Start runs
 * SetBall, which picks at most one effect mode. Shoot marks the ball as flicked and records the
 * time. OnCollisionEnter uses those to bounce the ball off the goalkeeper and to clear
 * GameScript's ballForce and secondMove flags. Reset clears the per-shot state so the next shot
 * starts fresh.
 */
using UnityEngine;

public partial class BallScript : MonoBehaviour {
	
	public ParticleEmitter fire, sparks, stars, smoke, grass;
	public ParticleAnimator sparksAnimator, starsAnimator;
	public TimedTrailRenderer trail;
	
	public GameScript gameScript;
	public TargetWave targetWave;
	
	SoundManager soundManager;
	
	[HideInInspector] public int ballNo;
	
	/// <summary>
	/// The setter always runs SetBall, so assigning even the same number reloads the texture and
	/// the mode flags.
	/// </summary>
	[HideInInspector] public int currentBall
	{
		get{ return ballNo;}
		set
		{
			ballNo = value;
			SetBall();
		}
	}
	
	/// <summary>
	/// Time of the last Shoot; collisions in the first 0.1 seconds after it skip the goalkeeper and
	/// flag logic.
	/// </summary>
	float shootTimer = 0f;
	
	/// <summary>
	/// The ranges in SetBall do not overlap, so at most one of these four modes is true.
	/// </summary>
	bool trailMode;
	bool fireMode;
	bool sparksMode;
	bool starsMode;
	
	
	bool isFlicked;
	
	[HideInInspector] public bool goalPost;
	
	
	void Start () 
	{
		soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		currentBall = Setting.currentBall;
		
		// In Dribbling the ball rests with high angular drag; Shoot lowers it to 0.2 and Reset
		// puts 6 back.
		if(Setting.currentMode == GameModes.Dribbling)
		{
			rigidbody.angularDrag = 6f;
		}
		else
		{
			rigidbody.angularDrag = 0.2f;
		}
	}
	
	/// <summary>
	/// Puts the ball's store texture on and picks its effect: trail for balls 11-23, fire for 24,
	/// sparks for 25, stars for 26, none below 11.
	/// </summary>
	void SetBall()
	{
		renderer.material.SetTexture("_MainTex", Resources.Load(Setting.storeBall[ballNo].texture) as Texture);
		trailMode = ballNo >= 11 && ballNo <= 23;
		fireMode = ballNo == 24;
		sparksMode = ballNo == 25;
		starsMode = ballNo == 26;
	}
	
	void Special(bool state)
	{
		if(trailMode)
		{
			trail.emit = state;
		}
		
		if(fireMode)
		{
			fire.emit = state;
		}
		
		if(sparksMode)
		{
			sparks.emit = state;
		}
		
		if(starsMode)
		{
			stars.emit = state;
		}
	}
	
	/// <summary>
	/// Swaps fire for the trail while both may show; stars and sparks balls ignore it, and on a
	/// fire ball Fire(false) also stops the fire effect.
	/// </summary>
	public void Fire(bool state)
	{
		if(!starsMode && !sparksMode)
		{
			if(state)
			{
				fire.emit = true;
				if(trailMode)
				{
					trail.emit = false;
				}
			}
			else
			{
				fire.emit = false;
				if(trailMode)
				{
					trail.emit = true;
				}
			}
		}
	}
	
	public void Reset()
	{
		isFlicked = false;
		goalPost = false;
		hitWall = false;
		if(trailMode)
		{
			trail.Clear();
		}
		if(fireMode || starsMode || sparksMode || trailMode)
		{
			Special(false);
		}
		if(Setting.currentMode == GameModes.Dribbling)
		{
			rigidbody.angularDrag = 6f;
		}
	}
	
	public void Shoot()
	{
		isFlicked = true;
		shootTimer = Time.time;
		if(fireMode || starsMode || sparksMode || trailMode)
		{
			Special(true);
		}
		if(Setting.currentMode == GameModes.Dribbling)
		{
			rigidbody.angularDrag = 0.2f;
		}
		grass.Emit();
	}
	
	void OnCollisionEnter(Collision colission)
	{
		// A relative speed of 15 gives a force of 1.5, which scales every impact volume below.
		float force = colission.relativeVelocity.magnitude / 10;
		
		if(isFlicked && Time.time > shootTimer + 0.1f)
		{
			if(colission.transform.name == "GK" && gameScript.ballForce)
			{  
				soundManager.PlayOneShot(soundManager.topSound, force * 0.5f);
				if(!gameScript.isGoal)
				{
					// The z velocity is reversed and all axes are scaled by 0.3, so (2, 3, -20)
					// becomes (0.6, 0.9, 6).
					Vector3 dir = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, rigidbody.velocity.z * -1) * 0.3f;
					rigidbody.velocity = dir;
					targetWave.Pulse(transform.position, 0.75f, false);
				}
			}
			// Any collision after a flick, whether or not it hits the goalkeeper, ends the ball's
			// force and second move.
			gameScript.ballForce = false;
			gameScript.secondMove = false;
		}
		
		
		// Only the first matching name plays; the generic sound plays only when no name matches
		// and force is above 1.
		if(colission.transform.name == "reklam_collider")
		{    
			soundManager.PlayOneShot(soundManager.panoSound, force * 0.3f);
		}
		else if(colission.transform.name == "file_collider")
		{    
			soundManager.PlayOneShot(soundManager.fileSound, force);
		}
		else if(colission.transform.name == "direk_collider")
		{    
			soundManager.PlayOneShot(soundManager.direkSound, force);
			goalPost = true;
			smoke.Emit();
		}

		else if(colission.transform.name == "WP")
		{    
			hitWall = true;
			soundManager.PlayOneShot(soundManager.topSound, force * 0.5f);
			soundManager.PlayOneShot(soundManager.wallSounds[Random.Range(0, soundManager.wallSounds.Length)], 0.5f);
		}
		else if(force > 1f)
		{
			soundManager.PlayOneShot(soundManager.topSound, force*0.3f);
		}
	}
	
	public Color[] colors;
	
	
	public bool apply;
	public bool hitWall;
	
	/// <summary>
	/// apply works as a one-shot switch: the colors are copied to both animators and the trail
	/// once, then it is cleared.
	/// </summary>
	void Update()
	{
		if(apply)
		{
			apply = false;
			starsAnimator.colorAnimation = colors;
			sparksAnimator.colorAnimation = colors;
			trail.colors = colors;
		}
	}
}
