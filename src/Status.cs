/*
 * Shows the remaining monster count and the player's health each GUI pass. Once the player has won
 * or lost, it draws an end box whose Play Again button reloads the first scene.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Status : MonoBehaviour
{
    public Player player;
    public int monstersLeft;

    public virtual void Start()
    {
            // Matches the 20 monster cap that Enemy.Kill checks against Spawner.total.
            monstersLeft = 20;        
    }

    public virtual void OnGUI()
    {
       GUI.Label(new Rect(10,10,200,20), "Monsters Number: " + monstersLeft);
        GUI.Label(new Rect(10,30,200,20), "Health: "+ player.health +  "%");
        
        if(player.won)
        	End("You Won!");
        if(player.lost)
        	End("You Lost!");
    }
   
    public  virtual void End(string message){
    var w = 200;
	var h = 100;
	Screen.showCursor = true;
	
	GUI.skin.box.fontSize = 22;

	GUILayout.BeginArea(new Rect((Screen.width / 2) - (w / 2), (Screen.height / 3) - (h / 2), w, h));
	GUILayout.Box(message);
	
	if (GUILayout.Button("Play Again"))
		Application.LoadLevel(0);
	GUILayout.EndArea();
	}
    public virtual void Main()
    {
    }

}
