/*
 * Runs a sideways picker of numbered labels under the "Container" child, which moves 100 units per
 * step. Left and Right start a coroutine that unhighlights the current label, moves the index by
 * one and highlights the next. A shared animating flag keeps steps from overlapping. Moving past
 * either end snaps the container to the other end without animation, then takes a normal animated
 * step.
 */
using UnityEngine;
using System.Collections;

public class PracticeGUI : MonoBehaviour {

	public int index;
	public int size;
	
	public int minFontSize = 40;
	public int maxFontSize = 65;
	
	public Color grey;
	public Color yellow;
	
	//===========================
	
	private Transform container;
	
	//===========================
	
	//===========================
	
	private bool animating;

	//===========================

	void Awake(){
		
		container = transform.Find("Container");
		
	}

	// Use this for initialization
	void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {

		
	}
	
	/// <summary>
	/// Jumps straight to i without tweening. The old label is reset first because the old index is
	/// overwritten on the next line.
	/// </summary>
	public void SetIndex(int i){
		
		ResetFont(index , false);
		
		index = i;
		
		ActivateFont(index , false);
		
		// Each step is 100 units to the left, so index 4 puts the container at x = -400, with y
		// kept at -3.
		container.localPosition = new Vector3(index * -100 , -3 , 0);
		
	}

	public void Left(){
		
		StartCoroutine(ChangeIndex(false));
		
	}

	public void Right(){
		
		StartCoroutine(ChangeIndex(true));
		
	}

	//===========================

	IEnumerator ChangeIndex(bool increase){
		
		// A request made while a step is still running is dropped, not queued, so presses during
		// the 0.15 s tween have no effect.
		if(animating){
			
			yield break;
			
		}
		
		animating = true;
		
		if(increase){

			// This is the forward wrap. At the last position, size + 2, the container snaps to
			// position 2 and the step below then animates it to 3. With size 5, index 7 becomes 2
			// and then 3.
			if(index == size + 2){
								
				container.localPosition = new Vector3(-200 , -3 , 0);
				
				ResetFont(size + 2 , false);
				
				ActivateFont(2 , false);
				
				index = 2;
				
			}
			
			yield return new WaitForEndOfFrame();
			
			ResetFont(index , true);

			index ++;
			
			ActivateFont(index , true);
			
			TweenPosition.Begin(container.gameObject , .15f , new Vector3(index * -100 , -3 , 0)).method = UITweener.Method.EaseOut;
			
			// This keeps animating true for the tween's full 0.15 s, so the next step starts from
			// a settled position.
			yield return new WaitForSeconds(.15f);
			
		} else {
			
			// This mirrors the forward wrap. At position 2 the container snaps to size + 2 and
			// then animates back to size + 1.
			if(index == 2){
				
				container.localPosition = new Vector3(-100 * (size + 2) , -3 , 0);
				
				ResetFont(2 , false);
				
				ActivateFont(size + 2 , false);
				
				index = size + 2;
				
			}
			
			yield return new WaitForEndOfFrame();
			
			ResetFont(index , true);
			
			index --;
			
			ActivateFont(index , true);
			
			TweenPosition.Begin(container.gameObject , .15f , new Vector3(index * -100 , -3 , 0)).method = UITweener.Method.EaseOut;
			
			yield return new WaitForSeconds(.15f);
			
		}
		
		animating = false;
		
	}
	
	//===========================
	
	void ResetFont(int mi, bool animate){
		
		// Labels are children of the container named by their index as text. The font size always
		// changes at once, and only the color is tweened when animate is set.
		if(animate){
			
			container.Find(mi + "").GetComponent<UILabel>().fontSize = minFontSize;
			
			TweenColor.Begin(container.Find(mi + "").gameObject , .15f , grey);
			
		} else {
			
			container.Find(mi + "").GetComponent<UILabel>().fontSize = minFontSize;
			
			container.Find(mi + "").GetComponent<UILabel>().color = grey;
			
		}
		
	}
	
	/// <summary>
	/// This is the counterpart of ResetFont and applies maxFontSize and the yellow color instead.
	/// </summary>
	void ActivateFont(int mi, bool animate){
		
		if(animate){
			
			container.Find(mi + "").GetComponent<UILabel>().fontSize = maxFontSize;
			
			TweenColor.Begin(container.Find(mi + "").gameObject , .15f , yellow);
			
		} else {
			
			container.Find(mi + "").GetComponent<UILabel>().fontSize = maxFontSize;
			
			container.Find(mi + "").GetComponent<UILabel>().color = yellow;
			
		}
		
	}
	
}
