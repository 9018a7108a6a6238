/*
 * Lootable chest that, once the player stands in its trigger and presses F, plays its opening
 * animation and then shows a modal window listing one resource and its amount. The trigger
 * callbacks set the prompt flag, and Update turns the F key into the open transition. OnGUI draws
 * the prompt, or the reward window once the open clip has ended. Confirming the window credits the
 * player's matching counter and resumes game time.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Chest : MonoBehaviour
{
    //gui fields
	public GameObject model;
	public GUISkin skin;
	public String resource;
	public int amount;
	public Texture image;
	//player field
	public GameObject player;
	/// <summary>
	/// Resolved from the assigned player object in Start; WindowFunc uses it to credit the reward.
	/// </summary>
	private Player playerScript;
	/// <summary>
	/// Starts true and is only ever cleared, so a chest opens once and never prompts again.
	/// </summary>
	private bool closed;
	private bool showMsg;
	private bool showWindow;
	private Rect windowRect;

    public virtual void Start()
    {
        playerScript = ((Player)(player.GetComponent(typeof(Player))));
		closed = true;
		showMsg = false;
		showWindow = false;
	}

    public virtual void Update()
    {
        // Keeps the closed pose looping by restarting it whenever it stops while the chest is
        // shut.
        if (closed && !(model.animation.IsPlaying("closed")))
        {
            model.animation.CrossFade("closed");	
        }

        // The key only counts while the prompt is up, that is while the player is inside a
        // still-closed chest's trigger.
        if (showMsg && (Input.GetKeyDown("f")))
        {
            // Plays the open clip at half speed; ShowWindowUI holds the window back until this
            // clip has finished.
            model.animation["open"].speed = 0.5f;
            model.animation.CrossFade("open");
            showMsg = false;
            closed = false;
            showWindow = true;
            Screen.showCursor = true;
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (closed && other.gameObject.GetComponent(typeof(Player)) != null)
        {
            showMsg = true;
        }
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (other.gameObject.GetComponent(typeof(Player)) != null)
        {
            showMsg = false;
        }
    }

    public virtual void OnGUI()
    {
        if (showMsg)
        {
            ShowMsgUI();	
        }
	    ShowWindowUI();
	
    }
   
    public virtual void ShowMsgUI(){
		float boxWidth = 500;
		float boxHeight = 280;
	    	
		float posX = (Screen.width-boxWidth)/2;
		float posY = ((Screen.height)-boxHeight)/2;
		Rect labelRect = new Rect(posX, posY, boxWidth, boxHeight);
		
		GUIStyle style = new GUIStyle();
		style.fontSize = 20;
		style.fontStyle = FontStyle.Bold;
		style.normal.textColor = Color.white;
		style.alignment = TextAnchor.UpperCenter;
		
		GUI.Label(labelRect,"Press F to Open the Chest",style);
	}
	
	public virtual void ShowWindowUI (){
		
	// Returns until the chest has been opened and its open clip is no longer playing.
	if(!showWindow || model.animation.IsPlaying("open"))
			return;
  
   float boxWidth = 380;
   float boxHeight = 300;
    
   float posX = (Screen.width-boxWidth)/2;
   float posY = ((Screen.height)-boxHeight)/2;
      
   windowRect = new Rect(posX, posY, boxWidth, boxHeight);
    
    GUI.skin = skin;
	windowRect = GUI.Window (2, windowRect, WindowFunc, "");
}
	
	  
	 public virtual void  WindowFunc ( int windowID) {
     GUILayout.Space(55);   
    GUILayout.BeginHorizontal();
           GUILayout.Label(image, "PlainText");
           GUILayout.Space(20);
           GUILayout.BeginVertical();
                    GUILayout.Label("Resource:    " + resource, "PlainText");
                    GUILayout.Label("Amount:      " + amount, "PlainText");
                    GUILayout.Space(20);
                    // Freezing time on every draw pauses the Player input loop and hides the HUD
                    // until OK sets it back to 1.
                    Time.timeScale = 0;
                    if (GUILayout.Button("OK")) {
                   showWindow = false;
                   Screen.showCursor = false;
                   Time.timeScale = 1;
                   
                   // Only the exact strings Bombs, Arrows and Herbs pay out, and Herbs adds to
                   // health; any other value grants nothing.
                   if(resource == "Bombs")
                   	playerScript.bombs += amount;
                   if(resource == "Arrows")
                   	playerScript.arrows += amount;
                   if(resource == "Herbs")
                   	playerScript.health += amount;
                   }
             GUILayout.EndVertical();
    GUILayout.EndHorizontal();
  								}

  

  public virtual void Main()
    {
    }

}
