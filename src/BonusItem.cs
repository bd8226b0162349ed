/*
 * Passes a ball entering this tile's trigger to the parent BonusGame with the tile, the ball's
 * side and its position, unless the shot ended.
 */
using UnityEngine;

public class BonusItem : MonoBehaviour
{
	private void Start()
    {
	
	}
	
	private void Update()
    {

	}

	private void OnTriggerEnter(Collider col)
    {
        if (Setting.shootEnded)
        {
            return;
        }
        if (col.name == "Ball")
        {
            bool left = Mathf.Sign(col.transform.position.x - this.transform.position.x) == -1;
            StartCoroutine(this.transform.parent.GetComponent<BonusGame>().Triggered(this.gameObject, left, col.transform.position));
        }
    }
}
