using UnityEngine;

/// <summary>
/// Ball effects are children named after BallEffects members; only the chosen one is shown.
/// </summary>
public class Effects : MonoBehaviour
{
	public void ChangeEffect(BallEffects effect)
	{
		foreach(string name in System.Enum.GetNames(typeof(BallEffects)))
		{
			Transform child = transform.Find(name);
			if(child != null)
			{
				child.gameObject.SetActive(effect != BallEffects.None && name == effect.ToString());
			}
		}
	}
}
