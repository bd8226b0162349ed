using UnityEngine;

public class TicketWidow : MonoBehaviour {

	//========================

	public bool isWindowOpen = false;
	//========================

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void BtnCloseTicket()
	{
		isWindowOpen = false;
		// Needs an Animation component holding clips named "popup_open" and "popup_close".
		animation.Play("popup_close");
	}

	public void BtnOpenTicket(){

		isWindowOpen = true;
		animation.Play("popup_open");
	}
}
