/*
 * Sets which menu footer parts are shown for a MenuPages value. Show first hides the home,
 * game-mode, store and multiplayer panels and turns on the background and both footer sides. The
 * branch for the page then turns on its panel or turns footer parts back off, and the page is
 * stored in currentPage. backButton is turned off only on the Loading page, and nothing in this
 * class turns it back on. HideRateGift turns off one sprite under the home buttons.
 */
using UnityEngine;

public class MenuFooter : MonoBehaviour{
    public Transform background;
    public Transform footerLeft;
    public Transform footerRight;
    public GameObject backButton;
    public UIWidget homeButtons;
    public UIWidget gameModes;
    public UIWidget store;
    public GameObject multiFooter;
    public MenuPages currentPage;
    
    void Start () {}
    void Update () {}
    
    public void HideRateGift()
    {
        // Transform.Find returns null if this child path is missing, and reading gameObject from
        // that null throws.
        homeButtons.transform.Find("Button01Rate/Sprite").gameObject.SetActive(false);
    }
    
    public void Show(MenuPages page)
    {
        // Everything is reset before the branch so only the chosen page's panel stays visible.
        homeButtons.gameObject.SetActive(false);
        gameModes.gameObject.SetActive(false);
        store.gameObject.SetActive(false);
        multiFooter.SetActive(false);
        background.gameObject.SetActive(true);
        footerLeft.gameObject.SetActive(true);
        footerRight.gameObject.SetActive(true);
        
        if(page == MenuPages.Home)
        {
            homeButtons.gameObject.SetActive(true);
        }
        else if(page == MenuPages.GameModes)
        {
            gameModes.gameObject.SetActive(true);
            // Background and footerLeft are already on from the reset, so only hiding footerRight
            // changes anything here.
            background.gameObject.SetActive(true);
            footerLeft.gameObject.SetActive(true);
            footerRight.gameObject.SetActive(false);
        }
        else if(page == MenuPages.Store)
        {
            store.gameObject.SetActive(true);
        }
        else if(page == MenuPages.Loading)
        {
            background.gameObject.SetActive(false);
            footerLeft.gameObject.SetActive(false);
            footerRight.gameObject.SetActive(false);
            // backButton stays off after leaving Loading, because no other branch enables it.
            backButton.SetActive(false);
        }
        else if(page == MenuPages.Achievement)
        {
            // The Achievement page hides the whole footer strip but leaves backButton as it was.
            background.gameObject.SetActive(false);
            footerLeft.gameObject.SetActive(false);
            footerRight.gameObject.SetActive(false);
        }
        else if(page == MenuPages.MultiPlayer)
        {
            multiFooter.gameObject.SetActive(true);
            background.gameObject.SetActive(true);
            footerLeft.gameObject.SetActive(true);
            footerRight.gameObject.SetActive(false);
        }
        else if(page == MenuPages.Searching)
        {
            // Searching shows the footer without a panel and without its right side.
            background.gameObject.SetActive(true);
            footerLeft.gameObject.SetActive(true);
            footerRight.gameObject.SetActive(false);
        }
        
        // Any page not matched above keeps the reset layout: background and both footer sides on,
        // no panel.
        currentPage = page;
    }
}
