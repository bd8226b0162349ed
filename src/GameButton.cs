using UnityEngine;

/// <summary>
/// Sits on "ButtonScript" in the Game scene; leaves the scene with the clock running again.
/// </summary>
public class GameButton : MonoBehaviour
{
	public void LoadLevel(string level)
	{
		Time.timeScale = 1f;
		Application.LoadLevel(level);
	}
}
