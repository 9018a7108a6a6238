/*
 * Hides the mouse cursor once when the object starts.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class HideCursor : MonoBehaviour
{
    public virtual void Start()
    {
        Screen.showCursor = false;
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }

}
