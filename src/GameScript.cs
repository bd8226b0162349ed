using UnityEngine;

/// <summary>
/// Runs the Game scene: intro and result views, scoring each shot, and the multiplayer match board.
/// multiBoard holds the children "score", "lead", "point", "win" and "lost"; introMessage carries a
/// UILabel.
/// </summary>
public class GameScript : MonoBehaviour
{
	public GameObject guiBoard, pauseBtn, multiBoard, introMessage;
	public GoogleAnalyticsV3 googleAnalytics;
	public MultiPlayerMenu multiMenu;
	
	[HideInInspector] public bool gameIntro, ballForce, secondMove, isGoal;
	
	SoundManager soundManager;
	MultiPlayer multiPlayer;
	
	Vector3 cameraPos;
	float quakePower, quakeEnd;
	
	void Start()
	{
		Setting.gameEnded = false;
		Setting.shootEnded = false;
		Security.setScore(0);
		soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		
		multiBoard.SetActive(Setting.multiMode);
		if(Setting.multiMode)
		{
			multiPlayer = GameObject.Find("MultiPlayer").GetComponent<MultiPlayer>();
			multiPlayer.gameScript = this;
			multiPlayer.Ready();
		}
	}
	
	/// <summary>
	/// state: the intro or result view is up; bonus: the bonus game; end: the game is over.
	/// </summary>
	public void Intro(bool state, bool bonus, bool end)
	{
		if(!state)
		{
			// Play starts again (a new bonus board or the match): the last game's end no longer holds.
			Setting.gameEnded = false;
			Setting.shootEnded = false;
		}
		pauseBtn.SetActive(!state);
		guiBoard.SetActive(!state && !bonus);
		introMessage.SetActive(state && !end);
		if(end)
		{
			soundManager.PlaySound(soundManager.endSound);
		}
	}
	
	/// <summary>
	/// A shot neither missed nor saved scores target + 1; the next shot is readied a second later.
	/// </summary>
	public void ShootEnd(int target, bool missed, bool saved)
	{
		Setting.shootEnded = true;
		ballForce = false;
		secondMove = false;
		
		if(!missed && !saved)
		{
			int point = target + 1;
			Security.setScore(Security.getScore() + point);
			if(Setting.multiMode && multiPlayer != null)
			{
				multiPlayer.Goal(GameBonus.None.ToString(), point, Security.getScore(), 0, 0);
			}
		}
		Invoke("NextShot", 1f);
	}
	
	void NextShot()
	{
		if(!Setting.gameEnded)
		{
			GameObject.Find("Ball").GetComponent<BallScript>().Reset();
			Setting.shootEnded = false;
		}
	}
	
	public void Quake(float power)
	{
		if(quakePower == 0f)
		{
			cameraPos = Camera.main.transform.localPosition;
		}
		quakePower = power;
		quakeEnd = Time.time + 0.3f;
	}
	
	void LateUpdate()
	{
		if(quakePower > 0f)
		{
			Transform cam = Camera.main.transform;
			if(Time.time < quakeEnd)
			{
				cam.localPosition = cameraPos + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * 0.05f * quakePower;
			}
			else
			{
				cam.localPosition = cameraPos;
				quakePower = 0f;
			}
		}
	}
	
	public void Pause(bool state)
	{
		Time.timeScale = state ? 0f : 1f;
	}
	
	public void ServerMessage(string message, bool popup)
	{
		if(string.IsNullOrEmpty(message))
		{
			return;
		}
		if(popup)
		{
			MessageBox.Show(message, MessageBoxType.OnlyOk, AlertType.Info);
		}
		else
		{
			introMessage.GetComponent<UILabel>().text = message;
		}
	}
	
	public void StartMultiGame()
	{
		gameIntro = false;
		Intro(false, false, false);
	}
	
	public void ShowTheLead(bool lead)
	{
		multiBoard.transform.Find("lead").gameObject.SetActive(lead);
	}
	
	/// <summary>
	/// The opponent scored.
	/// </summary>
	public void multiGoal(int point, int energy, float energyCounter, string bonus)
	{
		multiBoard.transform.Find("point").GetComponent<UILabel>().text = "+" + point;
		soundManager.PlayOneShot(soundManager.owwSound);
	}
	
	public void GameOver()
	{
		Setting.gameEnded = true;
		Intro(true, false, true);
	}
	
	public void CupControl()
	{
		bool win = multiMenu.isWinnerMe;
		multiBoard.transform.Find("win").gameObject.SetActive(win);
		multiBoard.transform.Find("lost").gameObject.SetActive(!win);
		soundManager.PlaySound(win ? soundManager.endWin : soundManager.endLost);
		Setting.SaveData();
	}
}
