/*
 * Draws a bottom-centred HUD window showing the player's health, arrows and bombs each GUI pass.
 * It is skipped entirely while time is frozen, such as while a chest window is open.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class HUD : MonoBehaviour
{
    //gui
	public GUISkin skin;
	//player
	public GameObject player;
	Rect windowRect;
	Player playerScript;

    public virtual void Start()
    {
        playerScript = ((Player)(player.GetComponent(typeof(Player))));
    }

    public virtual void OnGUI()
    {
        if (Time.timeScale == 0)
        {
            return;
        }

        float windowWidth = 650;
        float windowHeight = 200;

        float posX = (Screen.width - windowWidth) / 2;
        // Places the 200 high window so its lowest 40 pixels fall below the screen edge; on a 768
        // high screen the top is at 608.
        float posY = Screen.height - windowHeight + 40;

        Rect rect = new Rect(posX, posY, windowWidth, windowHeight);

        GUI.skin = skin;
        windowRect = GUI.Window(0, rect, WindowFunc, string.Empty);
    }
	
	public virtual void  WindowFunc ( int windowID) {
	FancyTop(windowRect.width);
    GUILayout.Space(55);
    GUILayout.Label("Health - " + playerScript.health + "%        Arrows - " + playerScript.arrows + "         Bombs - " + playerScript.bombs, "PlainText");
								}  
	        
    /// <summary>
    /// Centres three decorations on the window; for a 650 wide window they sit at x 261, 298 and
    /// 305.
    /// </summary>
    public virtual void FancyTop(float width){
      int goldLeafX = (int)(width/2 - 64);
      int iconFrameX = (int)(width/2 - 27);
      int skullX = (int)(width/2 - 20);
      
      GUI.Label(new Rect(goldLeafX, 18, 0, 0), "", "GoldLeaf");
      GUI.Label(new Rect(iconFrameX,3,0,0), "","IconFrame");
      GUI.Label(new Rect(skullX,12,0,0), "","Skull");
     }

    public virtual void Main()
    {
    }

}
