using UnityEngine;

/// <summary>
/// The ring that grows where the ball hits something. The object must be active when the scene
/// starts (BonusGame finds it by name); it hides itself in Start and between pulses.
/// </summary>
public class TargetWave : MonoBehaviour
{
	const float duration = 0.5f;
	
	void Start()
	{
		gameObject.SetActive(false);
	}
	
	public void Pulse(Vector3 position, float size, bool playSound)
	{
		transform.position = position;
		transform.localScale = Vector3.zero;
		gameObject.SetActive(true);
		TweenScale.Begin(gameObject, duration, Vector3.one * size);
		CancelInvoke("Hide");
		Invoke("Hide", duration);
		
		if(playSound)
		{
			SoundManager soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
			soundManager.PlayOneShot(soundManager.targetSounds[Random.Range(0, soundManager.targetSounds.Length)]);
		}
	}
	
	void Hide()
	{
		gameObject.SetActive(false);
	}
}
