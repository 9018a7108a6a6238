/*
 * Draws the crosshair texture centred on screen each GUI pass; on a 1024 wide screen a 32 pixel
 * texture starts at x 496.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Crosshair : MonoBehaviour
{
    public Texture2D texture;

   public virtual void  Start (){
		
	}

    public virtual void OnGUI()
    {
            float x = (Screen.width / 2) - (texture.width / 2);
            float y = (Screen.height / 2) - (texture.height / 2);

            GUI.DrawTexture(new Rect(x, y, texture.width, texture.height), texture);
    }

    public virtual void Main()
    {
    }

}
