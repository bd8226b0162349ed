/*
 * Shows one modal popup at a time, whose text is a localization key and whose button layout, icon
 * and sound follow MessageBoxType and AlertType. All state sits in static fields filled by Awake
 * of the scene instance, so Awake must run before any Show. While a popup is showing, further
 * OnlyOk, OnlyCancel and Wait requests wait in a queue. Dismiss drains that queue one request at a
 * time through a delayed coroutine, while OkCancel and YesNo replace the popup at once. The button
 * callbacks route through Ok and Cancel, which dismiss the popup and then raise messageOk or
 * messageCancel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
public class MessageBox : MonoBehaviour
{
	public static event Action messageOk;
	public static event Action messageCancel;
	private static AudioClip infoSound, questionSound, warningSound;
	private static GameObject messageBox;
	private static GameObject btnOk, btnCancel, waiting;
	private static UILabel messageText, btnOkLabel, btnCancelLabel;
	private static UISprite messageIcon;
	private static Animation anim;
	/// <summary>
	/// Three parallel queues of waiting popups: entry i of each list belongs to the same request,
	/// so every add and remove touches all three at the same index.
	/// </summary>
	private static List<string> logMessage;
	private static List<MessageBoxType> logMessType;
	private static List<AlertType> logAlertType;
	/// <summary>
	/// Kept so the static Dismiss has a MonoBehaviour to start the ShowNext coroutine on.
	/// </summary>
	private static MessageBox instance;
	/// <summary>
	/// None means no popup is showing; Show compares against it to decide between opening, queueing
	/// and replacing.
	/// </summary>
	public static MessageBoxType messageType;
	
	void Awake()
	{
		infoSound = Resources.Load("Sounds/click") as AudioClip;
		questionSound = Resources.Load("Sounds/alert") as AudioClip;
		warningSound = Resources.Load("Sounds/warning") as AudioClip;
		
		// The prefab must hold these children under these exact names; if one is missing,
		// FindChild returns null and the access on it throws.
		messageBox = transform.FindChild("Popup").gameObject;
		btnOk = messageBox.transform.FindChild("ButtonOk").gameObject;
		btnCancel = messageBox.transform.FindChild("ButtonCancel").gameObject;
		waiting = messageBox.transform.FindChild("Waiting").gameObject;
		messageText = messageBox.transform.FindChild("Text").GetComponent<UILabel>();
		btnOkLabel = btnOk.transform.FindChild("Text").GetComponent<UILabel>();
		btnCancelLabel = btnCancel.transform.FindChild("Text").GetComponent<UILabel>();
		messageIcon = messageBox.transform.FindChild("Icon").GetComponent<UISprite>();
		
		anim = animation;
		
		logMessage = new List<string>();
		logMessType = new List<MessageBoxType>();
		logAlertType = new List<AlertType>();
		
		instance = this;
	}
	
	public static void Show(string messageKey, MessageBoxType type, AlertType alert)
	{
		// When nothing is showing, or an OK/Cancel or Yes/No popup replaces the one showing, the
		// handlers of the last popup are dropped before the new one opens. Callers must subscribe
		// to messageOk or messageCancel after calling Show, or their handler is cleared here.
		if(messageType == MessageBoxType.None || type == MessageBoxType.OkCancel || type == MessageBoxType.YesNo)
		{
			ClearEvents();
		}
		else if(type == MessageBoxType.OnlyCancel || type == MessageBoxType.OnlyOk || type == MessageBoxType.Wait)
		{
			// Reached only while another popup is showing: the request is appended to the queue
			// and shown later by Dismiss, so it does not cut into the popup on screen.
			logMessage.Add(messageKey);
			logMessType.Add(type);
			logAlertType.Add(alert);
			return;
		}
		
		// A None request from Dismiss falls through to here while a popup is showing, setting the
		// state back to None and playing the close animation.
		messageType = type;
		
		if(type != MessageBoxType.None)
		{
			anim.Play("popup_open");
			
			messageText.text = Localization.Get(messageKey);
			
			// All three controls are hidden first, so only those the branch below turns on stay
			// visible. Two-button layouts sit at x = -130 and 130, and a single button is centred
			// at x = 0; each keeps its y and z.
			btnOk.SetActive(false);
			btnCancel.SetActive(false);
			waiting.SetActive(false);
			
			if(type == MessageBoxType.OkCancel)
			{
				btnOk.transform.localPosition = new Vector3(-130, btnOk.transform.localPosition.y, btnOk.transform.localPosition.z);
				btnCancel.transform.localPosition = new Vector3(130, btnCancel.transform.localPosition.y, btnCancel.transform.localPosition.z);
				btnOkLabel.text = Localization.Get("ok");
				btnCancelLabel.text = Localization.Get("cancel");
				
				btnOk.SetActive(true);
				btnCancel.SetActive(true);
			}
			else if(type == MessageBoxType.YesNo)
			{
				btnOk.transform.localPosition = new Vector3(-130, btnOk.transform.localPosition.y, btnOk.transform.localPosition.z);
				btnCancel.transform.localPosition = new Vector3(130, btnCancel.transform.localPosition.y, btnCancel.transform.localPosition.z);
				btnOkLabel.text = Localization.Get("yes");
				btnCancelLabel.text = Localization.Get("no");
				
				btnOk.SetActive(true);
				btnCancel.SetActive(true);
			}
			else if(type == MessageBoxType.OnlyOk)
			{
				btnOk.transform.localPosition = new Vector3(0, btnOk.transform.localPosition.y, btnOk.transform.localPosition.z);
				btnOkLabel.text = Localization.Get("ok");
				btnOk.SetActive(true);
			}
			else if(type == MessageBoxType.OnlyCancel)
			{
				btnCancel.transform.localPosition = new Vector3(0, btnCancel.transform.localPosition.y, btnCancel.transform.localPosition.z);
				btnCancelLabel.text = Localization.Get("cancel");
				btnCancel.SetActive(true);
			}
			else if(type == MessageBoxType.Wait)
			{
				waiting.SetActive(true);
			}
			
			// The icon shows for every alert except Info. Info plays only the click sound, and
			// Stars sets an icon but plays no sound.
			messageIcon.gameObject.SetActive(alert != AlertType.Info ? true : false);
			
			if(alert == AlertType.Info)
			{
				GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(infoSound);
			}
			else if(alert == AlertType.Question)
			{
				GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(questionSound);
				messageIcon.spriteName = "mesaj_icon_soru";
				messageIcon.MakePixelPerfect();
			}
			else if(alert == AlertType.Warning)
			{
				GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(warningSound);
				messageIcon.spriteName = "mesaj_icon_dikkat";
				messageIcon.MakePixelPerfect();
			}
			else if(alert == AlertType.Stars)
			{
				messageIcon.spriteName = "mesaj_icon_yildizlar";
				messageIcon.MakePixelPerfect();
			}
			else if(alert == AlertType.Coin)
			{
				GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(questionSound);
				messageIcon.spriteName = "mesaj_icon_altin";
				messageIcon.MakePixelPerfect();
			}
			else if(alert == AlertType.Cristal)
			{
				GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(questionSound);
				messageIcon.spriteName = "mesaj_icon_kristal";
				messageIcon.MakePixelPerfect();
			}
		}
		else
		{
			anim.Play("popup_close");
		}
	}
	
	public static void Show(string messageKey, MessageBoxType type)
	{
		Show(messageKey, type, AlertType.Info);
	}
	
	public static void Show(string messageKey)
	{
		Show(messageKey, MessageBoxType.OnlyOk, AlertType.Info);
	}
	
	public static void Dismiss()
	{
		// Closes the popup, then schedules the oldest queued request, which appears about 0.2 s
		// later.
		Show(string.Empty, MessageBoxType.None, AlertType.None);
		
		if(logMessage.Count > 0)
		{
			instance.SetNext();
		}
	}
	
	public static void DismissAll()
	{
		// Empties the queue as well, so no queued popup follows the one closed.
		Show(string.Empty, MessageBoxType.None, AlertType.None);
		
		while(logMessage.Count > 0)
		{
			logMessage.RemoveAt(0);
			logMessType.RemoveAt(0);
			logAlertType.RemoveAt(0);
		}
	}
	
	public void SetNext()
	{
		StartCoroutine(ShowNext());
	}
	
	private static IEnumerator ShowNext()
	{
		yield return new WaitForSeconds(0.2f);
		
		// A second Dismiss within the delay starts a second run, which finds the queue emptied.
		if(logMessage.Count == 0)
			yield break;
		
		// Here messageType is normally None, so Show clears the old handlers and opens the entry.
		// If another popup opened during the delay, Show appends the entry again and the RemoveAt
		// calls below drop the front copy, moving it to the back of the queue.
		Show(logMessage[0], logMessType[0], logAlertType[0]);
		
		logMessage.RemoveAt(0);
		logMessType.RemoveAt(0);
		logAlertType.RemoveAt(0);
	}
	
	private static void ClearEvents()
	{
		if(messageCancel != null)
		{
			// Setting an event to null inside its declaring class removes every subscriber at
			// once.
			messageCancel = null;
		}
		
		if(messageOk != null)
		{
			messageOk = null;
		}
	}
	
	/// <summary>
	/// Dismiss runs before the handler, so a popup that the handler opens stays on screen; the
	/// handlers are cleared only when the next popup is shown.
	/// </summary>
	public static void Ok()
	{
		Dismiss();
		
		if(messageOk != null)
		{
			messageOk();
		}
		
		GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(infoSound);
	}
	
	/// <summary>
	/// Mirrors Ok for the cancel or No button, raising messageCancel after the dismiss.
	/// </summary>
	public static void Cancel()
	{
		Dismiss();
		
		if(messageCancel != null)
		{
			messageCancel();
		}
		
		GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(infoSound);
	}
	
    /// <summary>
    /// Instance wrappers that let a component reference reach the static Ok and Cancel.
    /// </summary>
    public void BtnOk()
	{
		Ok();
	}
	
	public void BtnCancel()
	{
		Cancel();
	}
	
	/// <summary>
	/// Makes the box invisible at once by zeroing the alpha on its AnimatedAlpha component. It
	/// plays no close animation and leaves messageType and the queue as they are.
	/// </summary>
	public void InstantHide()
	{
		GetComponent<AnimatedAlpha>().alpha = 0;
	}
}
