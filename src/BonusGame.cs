/*
 * Runs a single-player bonus board of twelve tiles. Reset picks a weighted coin prize, puts it on
 * three tiles of one color and fills the rest with decoys of other colors. Triggered then flips
 * each tile a ball hits, and once all three prize-colored tiles are flipped it pays out and plays
 * the win sequence. ButtonPlay spends a ticket, calls Reset and starts the shot, so Reset runs
 * before any hit is handled. The triggered flag and theCounter carry state from one hit to the
 * next, and CountCoins animates the coin label after a win.
 */
using System.Collections;
using UnityEngine;

public class BonusGame: MonoBehaviour
{
    public GameScript gameScript;
    public Texture[] textures;
    public Texture question,coinTexture,ticketTexture;
    public GameObject bonusGUI;
	public TargetWave targetWave;
	private bool ticketMode;
	/// <summary>
	/// Value shown on each of the twelve tiles, indexed by tile number minus one; zero marks a slot
	/// that Reset has not yet filled.
	/// </summary>
	private int[] labels;
	/// <summary>
	/// Color index (0 to 5) per tile, selecting an entry of textures and a row of CoinGroups.
	/// </summary>
	private int[] labelColors;
	private int theGift;
    private int theColor;
    /// <summary>
    /// Set while a hit is being handled and left set after a win, so hits arriving meanwhile are
    /// ignored until Reset clears it.
    /// </summary>
    private bool triggered;
    /// <summary>
    /// Number of prize-colored tiles flipped this round; reaching 3 is the win.
    /// </summary>
    private int theCounter;

    /// <summary>
    /// Possible coin values per color index. Row l gives the values a decoy of color l can show,
    /// and it matches the color Reset assigns to each prize, e.g. 15000 is color 1.
    /// </summary>
    private int[][] CoinGroups = new int[][] {
        new int[]{1000,5000}, 
        new int[]{10000,15000}, 
        new int[]{20000},
        new int[]{50000},
        new int[]{100000},
        new int[]{250000,500000}
    };
	
	private void Awake()
    {
		// Found by scene object name, so an object named TargetWave must exist when this component
		// wakes.
		this.targetWave = GameObject.Find("TargetWave").GetComponent<TargetWave>();
	}
	
	private void Start()
    {
        // The board only runs in single-player bonus mode; in any other mode the whole object
        // deactivates itself.
        if((Setting.currentMode == GameModes.Bonus) && !Setting.multiMode)
        {
            this.gameScript.guiBoard.SetActive(false);
            this.bonusGUI.SetActive(true);
            this.bonusGUI.transform.Find("win").gameObject.SetActive(false);
            this.bonusGUI.transform.Find("ticket-button/ticket-button/Label").GetComponent<UILabel>().text = Setting.playerTicket.ToString();
            this.bonusGUI.transform.Find("ticket-button/coin-button/Label").GetComponent<UILabel>().text = Setting.lastCoins.ToString();
            Camera.main.animation.Play("camera-bonus");
            this.gameScript.gameIntro = true;
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
	
	public void ButtonPlay()
    {
        // Without a ticket the player only gets a prompt whose OK opens the ticket window.
        if(Setting.playerTicket < 1)
        {
            MessageBox.Show(Localization.Get("noTicket"), MessageBoxType.OnlyOk,AlertType.Question);
            MessageBox.messageOk += () =>
            {
                GameObject.Find("Ticket").GetComponent<TicketWidow>().BtnOpenTicket();
            };
        }
        else
        {
            this.gameScript.gameIntro = false;
            this.bonusGUI.transform.Find("ticket-button/Label").gameObject.SetActive(true);
            this.bonusGUI.transform.Find("win").gameObject.SetActive(false);
            this.bonusGUI.transform.Find("Buttons").gameObject.SetActive(false);
            this.bonusGUI.transform.Find("ticket-button").gameObject.SetActive(false);
            Setting.playerTicket--;
            this.bonusGUI.transform.Find("ticket-button/ticket-button/Label").GetComponent<UILabel>().text = Setting.playerTicket.ToString();
            // Reset runs before Intro so the new layout and cleared flags are in place before a
            // ball can reach a tile.
            this.Reset();
            this.gameScript.Intro(false, true, false);
            this.gameScript.pauseBtn.SetActive(true);
        }
	}
	
	public void Reset()
    {
        // Clears the hit state and hides last round's effects before a new board is drawn.
        this.triggered = false;
        this.theCounter = 0;
        this.transform.Find("FireworksEffect").gameObject.SetActive(false);
        this.bonusGUI.transform.Find("win/coin_particle").gameObject.SetActive(false);
        this.ticketMode = false;
        if (this.ticketMode)
        {
			int num=Random.Range(0,100);
			if(num >= 0 && num < 1)
            {
				this.theGift=30;
			}
            else if(num >= 1 && num < 3)
            {
				this.theGift=20;
			}
            else if(num >= 3 && num < 8)
            {
				this.theGift=10;	
			}
            else if(num >= 8 && num < 31)
            {
				this.theGift=5;	
			}
            else if(num >= 31 && num < 54)
            {
				this.theGift=4;	
			}
            else if(num >= 54 && num < 74)
            {
				this.theGift=3;	
			}
            else if(num >= 74 && num < 89)
            {
				this.theGift=2;	
			}
            else
            {
				this.theGift=1;	
			}
		}
        else
        {
			
			// Weighted 1000-way draw: num 0 to 2 (0.3%) gives 500000 and num 900 to 999 (10%)
			// gives 1000. 1000 and 5000 share color 0, 10000 and 15000 color 1, 250000 and 500000
			// color 5.
			int num=Random.Range(0,1000);

			// Marks colors already on the board so each of the six colors is used by exactly one
			// group.
			int[] colorOcc=new int[6];
		
			if(num >= 0 && num < 3)
            {
				this.theGift=500000;
                this.theColor = 5;
				colorOcc[5]=1;
			}
            else if(num >= 3 && num < 13)
            {
				this.theGift=250000;
                this.theColor = 5;
				colorOcc[5]=1;
			}
            else if(num >= 13 && num < 33)
            {
				this.theGift=100000;
                this.theColor = 4;
				colorOcc[4]=1;
			}
            else if(num >= 33 && num < 83)
            {
				this.theGift=50000;
                this.theColor = 3;
				colorOcc[3]=1;
			}
            else if(num >= 83 && num < 318)
            {
				this.theGift=20000;
                this.theColor = 2;
				colorOcc[2]=1;
			}
            else if(num >= 318 && num < 550)
            {
				this.theGift=15000;
                this.theColor = 1;
				colorOcc[1]=1;
			}
            else if(num >= 550 && num < 750)
            {
				this.theGift=10000;
                this.theColor = 1;
				colorOcc[1]=1;
			}
            else if(num >= 750 && num < 900)
            {
				this.theGift=5000;
                this.theColor = 0;
				colorOcc[0]=1;
			}
            else
            {
				this.theGift=1000;
                this.theColor = 0;
				colorOcc[0]=1;
			}
			
			this.labels = new int[12];
			this.labelColors = new int[12];
			
			// Places the prize on three distinct tiles, retrying random slots until an empty one
			// (value 0) comes up; all values are positive, so filled slots read above zero.
			for (int i=0;i<3;i++)
            {
				int k=Random.Range(0,12);
				while(this.labels[k]>0)
                {
					k=Random.Range(0,12);						
				}
				this.labels[k]=this.theGift;	
				this.labelColors[k]=this.theColor;	
			}
			
			// Adds four decoy colors with two tiles each, each valued from its own CoinGroups row;
			// with two tiles a decoy color can never match three times.
			for (int i=0;i<4;i++)
            {
				int l=Random.Range(0,colorOcc.Length);
                while(colorOcc[l] > 0)
                {
					l=Random.Range(0,colorOcc.Length);						
				}
                
                int giftt = this.CoinGroups[l][Random.Range(0,this.CoinGroups[l].Length)];
				
				colorOcc[l]=1;

                for (int j = 0; j < 2; j++)
                {
                    int k = Random.Range(0, 12);
                    while(this.labels[k]>0)
                    {
                        k = Random.Range(0,12);						
                    }
                    this.labels[k]=giftt;	
                    this.labelColors[k]=l;	
                }
			}

            // The last free color gets one tile: 3 + 4*2 + 1 = 12 tiles using all six colors, so
            // every retry loop still has a free color and slot to find.
            for (int i=0;i<1;i++)
            {
				int l=Random.Range(0,colorOcc.Length);
                while(colorOcc[l] > 0)
                {
					l=Random.Range(0,colorOcc.Length);						
				}
                
                int giftt = this.CoinGroups[l][Random.Range(0,this.CoinGroups[l].Length)];
				
				colorOcc[l]=1;

				int k=Random.Range(0,12);
				while(this.labels[k]>0)
                {
					k=Random.Range(0,12);						
				}
				this.labels[k]=giftt;	
				this.labelColors[k]=l;	
			}
        
			
			// Tiles named item-1 to item-12 map to index j-1. Each is turned face-down and
			// unrotated, given its color texture and value text, and made hittable again.
			for(int j=1;j<13;j++)
            {
				Transform t=this.transform.Find("item-"+j);
                t.renderer.material.SetTexture("_MainTex",this.question);
				if(this.ticketMode) 
                {
					t.Find("item/icon").renderer.material.SetTexture("_MainTex",this.ticketTexture);
				}
                else
                {
					t.Find("item/icon").renderer.material.SetTexture("_MainTex",this.coinTexture);
				}
				t.localRotation=Quaternion.Euler(Vector3.zero);
				t.Find("item").renderer.material.SetTexture("_MainTex",this.textures[this.labelColors[j-1]]);
				t.collider.enabled=true;
				// {0:n0} adds group separators, so 15000 shows as 15,000 under a comma-grouping
				// culture.
				t.Find("item/text").GetComponent<TextMesh>().text=(string.Format("{0:n0}", this.labels[j-1]));
            }
        }
    }

	/// <summary>
	/// Handles one ball hit on tile g; left picks the flip direction and ballPosition centers the
	/// wave pulse.
	/// </summary>
	public IEnumerator Triggered(GameObject g, bool left,Vector3 ballPosition)
    {
        // Hits after the shot ended, while another hit is being handled, or after a win are
        // dropped.
        if(Setting.shootEnded || this.triggered)
        {
            yield break;
        }
		
		// The tile index comes from its name, e.g. item-7 gives 6.
		int index=int.Parse(g.name.Split('-')[1])-1;
		
		this.targetWave.Pulse(ballPosition,0.5f,true);

        // Halving the color gives a tier for ShootEnd: colors 0-1 give 0, 2-3 give 1 and 4-5 give
        // 2. The top color also shakes the camera.
        this.gameScript.ShootEnd((int) this.labelColors[index]/2,false,false);
		
		if(this.labelColors[index]==5) {
			this.gameScript.Quake(2);
		}
		
        // Set before the first yield, so a second hit during the flip animation is rejected by the
        // guard above.
        this.triggered=true;
        // Rotates the tile almost a half-turn about z, in a direction set by the side the ball
        // came from.
        float angle = 179 * (left ? 1 : -1);
        TweenRotation.Begin(g, 0.5f, new Vector3(0f, 0f, angle)).method = UITweener.Method.EaseInOut;
		
		
        yield return new WaitForSeconds(0.3f);
        // The collider goes off mid-flip so the same tile cannot be counted twice.
        g.collider.enabled = false;
        yield return new WaitForSeconds(0.3f);
		
		
		// Only theColor counts, and it is the one color with three tiles, so the count reaches 3
		// only when all of them are flipped.
		if(this.labelColors[index] == this.theColor)
        {
			this.theCounter++;
		}
		
		
        if(this.theCounter == 3)
        {
			// Prize color to win tier: colors 4-5 give 3 (jackpot title, achievement, fireworks,
			// heavy particles), 0-1 give 0 (low win) and 2-3 give 1 (mega win). The tier also sets
			// the coin sound and count time as 0.5*(effectSize+1), e.g. 2 s for a jackpot.
			int effectSize=3;
			if(theColor>3) {
				effectSize=3;
			} else if(theColor<2) {
				effectSize=0;
			} else {
				effectSize=1;
			}
			
			this.gameScript.gameIntro = true;
			
			if(this.ticketMode)
            {
				this.bonusGUI.transform.Find("win/win-table/coin-icon").gameObject.SetActive(false);
				this.bonusGUI.transform.Find("win/win-table/ticket-icon").gameObject.SetActive(true);
				int factor = 1;
				if(Setting.currentBall == 25 || Setting.currentBall == 26)
                {
					factor = 2;
				}
				Setting.playerTicket+=this.theGift*factor;
				this.bonusGUI.transform.Find("ticket-button/ticket-button/Label").GetComponent<UILabel>().text = Setting.playerTicket.ToString();
			}
            else
            {
				this.bonusGUI.transform.Find("win/win-table/ticket-icon").gameObject.SetActive(false);
				this.bonusGUI.transform.Find("win/win-table/coin-icon").gameObject.SetActive(true);
				// For these ball ids the coin award doubles, e.g. a 20000 prize adds 40000 to
				// lastCoins, while the win label still shows theGift.
				int factor = 1;
				if(Setting.currentBall == 22 || Setting.currentBall == 23 || Setting.currentBall == 25 || Setting.currentBall == 26)
                {
					factor = 2;
				}
				
				Setting.lastCoins+=this.theGift*factor;
                Setting.bonusPlayCount++;
                this.gameScript.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Mini Game").SetEventAction("Win").SetEventLabel(this.theGift.ToString()));
            }
                
            if(effectSize == 3)
            {
				this.bonusGUI.transform.Find("win/win-table/title").GetComponent<UILabel>().text = Localization.Get("jackpot");
                Setting.UnlockAchievement(1);
            }
			else if(effectSize == 0) 
            {
				this.bonusGUI.transform.Find("win/win-table/title").GetComponent<UILabel>().text = Localization.Get("lowWin");
			}
            else
            {
				this.bonusGUI.transform.Find("win/win-table/title").GetComponent<UILabel>().text = Localization.Get("megaWin");
			}
			
            this.bonusGUI.transform.Find("win/win-table/Label").GetComponent<UILabel>().text = string.Format("{0:n0}", this.theGift);

            Setting.gameEnded = true;
            this.gameScript.Intro(true,true,true);

			
			if(effectSize==3)
            {
                this.transform.Find("FireworksEffect").gameObject.SetActive(true);
            }

            // The win panel is staged: the burst starts at zero scale and the table at ten times
            // size. After 1.5 s the burst grows to full size, and 0.75 s later the table bounces
            // in.
            this.bonusGUI.transform.Find("win/gunes").localScale = Vector3.zero;
            this.bonusGUI.transform.Find("win/win-table").localScale = Vector3.one*10f;
			
			
			this.bonusGUI.transform.Find("win").gameObject.SetActive(true);
			this.bonusGUI.transform.Find("win/win-table").gameObject.SetActive(false);
            yield return new WaitForSeconds(1.5f);
			TweenScale.Begin(this.bonusGUI.transform.Find("win/gunes").gameObject, 1f, Vector3.one).method=UITweener.Method.EaseOut;
            yield return new WaitForSeconds(0.75f);
			
			this.bonusGUI.transform.Find("win/win-table").gameObject.SetActive(true);
			TweenScale.Begin(this.bonusGUI.transform.Find("win/win-table").gameObject, 1f, Vector3.one).method=UITweener.Method.BounceIn;
            yield return new WaitForSeconds(0.75f);
			
			if(effectSize==3) 
            {
                this.bonusGUI.transform.Find("win/coin_particle").particleSystem.emissionRate = 75f;
                this.bonusGUI.transform.Find("win/coin_particle").particleSystem.maxParticles = 300;
                this.bonusGUI.transform.Find("win/coin_particle").particleSystem.startLifetime = 4f;
			}
            else if(effectSize==0)
            {
                this.bonusGUI.transform.Find("win/coin_particle").particleSystem.emissionRate = 10f;
                this.bonusGUI.transform.Find("win/coin_particle").particleSystem.maxParticles = 10;
                this.bonusGUI.transform.Find("win/coin_particle").particleSystem.startLifetime = 1f;
			}
            else
            {
                this.bonusGUI.transform.Find("win/coin_particle").particleSystem.emissionRate = 25f;
                this.bonusGUI.transform.Find("win/coin_particle").particleSystem.maxParticles = 50;
                this.bonusGUI.transform.Find("win/coin_particle").particleSystem.startLifetime = 1f;
			}
			
            if(!ticketMode)
            {
                GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayCoinSound(0.5f*(effectSize+1));
			    // Counts the coin label up over the same duration as the coin sound.
			    StartCoroutine(this.CountCoins(Setting.lastCoins - this.theGift, Setting.lastCoins, 0.5f * (effectSize + 1)));
                this.bonusGUI.transform.Find("win/coin_particle").gameObject.SetActive(true);
            }

            this.bonusGUI.transform.Find("ticket-button").gameObject.SetActive(true);
            
            // The play buttons return last, one second after the ticket button.
            yield return new WaitForSeconds(1f);
            
            this.bonusGUI.transform.Find("Buttons").gameObject.SetActive(true);
        }
        else
        {
            // A non-winning hit releases the flag so the next tile hit can be handled.
            this.triggered = false;
        }
    }
	
    /// <summary>
    /// Steps the label once per frame, assuming about 60 frames per second: 20000 coins over 1 s
    /// gives dif = 20000/60 = 333. The last step can overshoot, so the exact total is written after
    /// the loop. The label is enlarged during the count and restored afterwards.
    /// </summary>
    IEnumerator CountCoins(int from, int to, float time)
    {
        TweenScale.Begin(this.bonusGUI.transform.Find("ticket-button/coin-button/Label").gameObject, 0.5f, Vector3.one * 1.5f);
        int i = from;
        int dif = (int) ((to - from) / (time * 60f));
        while(i < to)
        {
            i += dif;
            this.bonusGUI.transform.Find("ticket-button/coin-button/Label").GetComponent<UILabel>().text = i.ToString();
            yield return new WaitForEndOfFrame();
        }
        this.bonusGUI.transform.Find("ticket-button/coin-button/Label").GetComponent<UILabel>().text = to.ToString();
        TweenScale.Begin(this.bonusGUI.transform.Find("ticket-button/coin-button/Label").gameObject, 0.5f, Vector3.one);
    }
}
