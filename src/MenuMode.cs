/*
 * Animates one game-mode tile each time it is enabled. The tile fades in and shrinks from 1.3
 * times its editor scale to scale 1, and its icon slides in from 100 units to the left while
 * fading to its own colour. Optional HScore and Level labels shrink from twice their scale while
 * counting up from 0 to values stored in UserPrefs. OnEnable calls Reset, which sets the start
 * pose and schedules Play after animDelay seconds. Update then eases every value toward its target
 * until the icon reaches its rest x.
 */
using UnityEngine;

public class MenuMode : MonoBehaviour{
    
    public GameModes modeName;
    public float animSpeed = 1;
    public float animDelay;
    public bool locked;
    
    private UIWidget modeWidget;
    private UISprite pIconSprite;
    private UILabel hscoreLabel;
    private UILabel levelLabel;
    
    private Transform modeTrans;
    private Transform pIconTrans;
    private Transform hscoreTrans;
    private Transform levelTrans;
    
    private bool animPlay;
    
    private Vector3 modeScale;
    private Vector3 pIconPos;
    private Vector3 hscoreScale;
    private Vector3 levelScale;
    private Color pIconColor;
    
    private float hscoreTmp;
    private float levelTmp;
    
    private float hscoreMain;
    
    /// <summary>
    /// Awake runs before OnEnable, so the references and rest values are cached before the first
    /// Reset uses them.
    /// </summary>
    void Awake () {
        modeWidget = transform.GetComponent<UIWidget>();
        modeWidget.alpha = 0.0f;
        
        // The Icon child is required, because pIconSprite is used with no null check.
        pIconSprite = transform.FindChild("Icon").transform.GetComponent<UISprite>();
        // HScore and Level are optional; a missing child leaves its label null, and every later
        // label step is skipped.
        if(transform.FindChild("HScore") != null){
            hscoreLabel = transform.FindChild("HScore").transform.GetComponent<UILabel>();
        }
        if(transform.FindChild("Level") != null){
            levelLabel  = transform.FindChild("Level").transform.GetComponent<UILabel>();
        }
        
        modeTrans  = transform;
        // Update eases toward scale 1, not toward the editor scale, so the rest scale is always 1.
        modeScale  = modeTrans.localScale * 1.3f;
        
        pIconTrans = pIconSprite.gameObject.transform;
        pIconPos   = pIconTrans.localPosition;
        pIconColor = pIconSprite.color;
        
        if(hscoreLabel != null){
            hscoreTrans = hscoreLabel.gameObject.transform;
            hscoreScale = hscoreTrans.localScale * 2;
            
            // The key is the mode's enum name followed by _HighScore.
            hscoreMain  = UserPrefs.GetInt(modeName.ToString() + "_HighScore", 0);
        }
        if(levelLabel != null){
            levelTrans = levelLabel.gameObject.transform;
            levelScale = levelTrans.localScale * 2;
            
            // If both labels exist, this runs second and hscoreMain ends up holding
            // TournamentScore.
            hscoreMain  = UserPrefs.GetInt("TournamentScore", 0);
        }
    }
    
    void Update () {
        if(animPlay){
            // Each Lerp closes a fixed share of the remaining gap per frame; with animSpeed 1 at
            // 60 fps that share is about 1.7 percent.
            modeWidget.alpha  = Mathf.Lerp(modeWidget.alpha,     1,            Time.deltaTime * animSpeed);
            modeTrans.localScale = Vector3.Lerp(modeTrans.localScale, new Vector3(1,1,1),   Time.deltaTime * animSpeed);
            
            pIconTrans.localPosition = Vector3.Lerp(pIconTrans.localPosition, pIconPos,    Time.deltaTime * animSpeed * 0.5f);
            pIconSprite.color = Color.Lerp(pIconSprite.color, pIconColor  ,  Time.deltaTime * animSpeed * 0.5f);
            
            if(hscoreLabel != null){
                hscoreTrans.localScale = Vector3.Lerp(hscoreTrans.localScale, new Vector3(1,1,1),   (Time.deltaTime * animSpeed) * 0.7f);
                hscoreTmp       = Mathf.Lerp(hscoreTmp,       hscoreMain,         (Time.deltaTime * animSpeed) * 0.7f);
                hscoreLabel.text = Mathf.RoundToInt(hscoreTmp).ToString();
            }
            if(levelLabel != null){
                levelTrans.localScale = Vector3.Lerp(levelTrans.localScale, new Vector3(1,1,1),   (Time.deltaTime * animSpeed) * 0.5f);
                // The level target is read from UserPrefs again on every frame.
                levelTmp       = Mathf.Lerp(levelTmp,       UserPrefs.GetInt("TournamentLevel", 0),         (Time.deltaTime * animSpeed) * 0.5f);
                levelLabel.text = Mathf.RoundToInt(levelTmp).ToString();
            }
            // Only the icon's x ends the animation; the labels are snapped, but alpha, scale and
            // icon colour stop wherever they have reached.
            if(pIconTrans.localPosition.x + 0.001f >= pIconPos.x){
                if(hscoreLabel != null){
                    hscoreTrans.localScale = new Vector3(1,1,1);
                    hscoreLabel.text = hscoreMain.ToString();
                }
                if(levelLabel != null){
                    levelTrans.localScale = new Vector3(1,1,1);
                    levelLabel.text = UserPrefs.GetInt("TournamentLevel", 0).ToString();
                }
                animPlay = false;
            }
        }
    }
    
    void OnEnable(){
        Reset();
    }
    
    void OnDisable(){
        animPlay = false;
    }
    
    void Play(){
        // Clears any other pending Play, for example one left by an earlier Reset.
        CancelInvoke("Play");
        animPlay = true;
    }
    
    /// <summary>
    /// Play is called by name through Invoke and CancelInvoke, so renaming it stops the animation
    /// from starting.
    /// </summary>
    void Reset(){
        modeWidget.alpha     = 0f;
        modeTrans.localScale  = modeScale;
        
        // The icon starts fully transparent, and Update fades it back to the colour captured in
        // Awake.
        pIconTrans.localPosition = new Vector3(pIconPos.x - 100, pIconPos.y, pIconPos.z);
        pIconSprite.color = new Color(1, 1, 1, 0);
        
        if(hscoreLabel != null){
            hscoreTrans.localScale = hscoreScale;
            hscoreTmp       = 0;
        }
        if(levelLabel != null){
            levelTrans.localScale = levelScale;
            levelTmp       = 0;
        }
        
        Invoke("Play", animDelay);
    }
}
