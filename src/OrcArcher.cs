/*
 * Ranged orc that picks actions each frame by its distance to the player: the sword within 15
 * units, arrows up to 50, chasing between 50 and 120, and standing still otherwise. Each check
 * also waits out the relevant attack clip. It has three hit points, drawn as a green-on-black bar
 * over its head while it is visible and within 100 units. Once health is gone, Update does nothing
 * while a delayed Destroy removes the object.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class OrcArcher : MonoBehaviour
{
    public GameObject arrowPrefab;
    public GameObject arrowSpawnPoint;
    public GameObject playerCenter;
    public GameObject playerLeft;
    public GameObject playerRight;
	public GameObject energyBar;
    /// <summary>
    /// Hit points, set to 3 in Start; the bar's green width scales by health over 3.
    /// </summary>
    int health;
    NavMeshAgent agent;
    GameObject player;
    Player playerScript;
	bool showEnergyBar;
	Texture2D blackTex;
	/// <summary>
	/// Two-pixel solid textures built once in Start and reused as box backgrounds for the bar.
	/// </summary>
	Texture2D greenTex;

    public virtual void Start()
    {
        health = 3;
        agent = (NavMeshAgent)GetComponent(typeof(NavMeshAgent));
        player = GameObject.Find("Player");
        playerScript = ((Player)(player.GetComponent(typeof(Player))));
        blackTex = MakeTex(2, 2, Color.black);
        greenTex = MakeTex(2, 2, Color.green);
    }

    public virtual void Update()
    {
        // Halts all behaviour once health is used up, so the knocked-over clip plays out until the
        // delayed Destroy.
        if (health <= 0)
        {
            return;
        }

        if (ShouldIdle())
        {
            AnimateIdle();
        }

        if (ShouldAttackBySword())
        {
            LookAtPlayer();
            AttackBySword();
        }

        if (ShouldAttackByArrow())
        {
            LookAtPlayer();
            AttackByArrow();
        }

        // Outside the 50 to 120 band, or during an attack clip, the agent is told to stop.
        if (ShouldFollowPlayer())
        {
            LookAtPlayer();
            FollowPlayer();
        }
        else
        {
            StopFollowPlayer();
        }
    }
	
	public virtual void OnGUI (){
		if (!showEnergyBar)
			return;

		// Distance drives both scale and cutoff: at 50 units the ratio is 0.5, so the box is 35 by
		// 5 pixels, and with 2 health the green part is about 23.3 wide.
		float distance = Vector3.Distance (player.transform.position, transform.position);

		if (distance <= 100) {
			float ratio = distance / 100;
			float boxWidth = 70 - 70 * ratio;
			float width = boxWidth * health / 3;
			float boxHeight = 10 - 10 * ratio;

			Vector3 orcPos = Camera.main.WorldToScreenPoint(energyBar.transform.position);
			float posX = orcPos.x - boxWidth / 2;
			// Screen points count y from the bottom while GUI rects count from the top, so y is
			// flipped.
			float posY = Screen.height - orcPos.y - boxHeight / 2;

			GUIStyle style = new GUIStyle ();
			style.normal.background = blackTex;
			GUI.Box (new Rect (posX, posY, boxWidth, boxHeight), string.Empty, style);
			style.normal.background = greenTex;
			GUI.Box (new Rect (posX, posY, width, boxHeight), string.Empty, style);

		}
	}
	
	/// <summary>
	/// Unity raises these as the object's renderers enter or leave a camera's view, which gates the
	/// bar in OnGUI.
	/// </summary>
	public virtual void  OnBecameVisible (){
			showEnergyBar = true;
	}
	
	public virtual void OnBecameInvisible (){
			showEnergyBar = false;
	}
	
	/// <summary>
	/// Fills width times height pixels with one colour and applies them so the texture can be
	/// drawn; a 2 by 2 call fills 4 pixels.
	/// </summary>
	public virtual Texture2D MakeTex (int width, int height, Color col){  
		Color[] pix = new Color[width * height];
		int i;

		for(i = 0; i < pix.Length; i++)
				pix[i] = col;
		
		Texture2D result = new Texture2D(width, height);
		result.SetPixels(pix);
		result.Apply();
		return result;
	}

    /// <summary>
    /// Each Animate method sets a start time into its clip, in seconds, before crossfading; here
    /// 0.125 times 30 gives 3.75.
    /// </summary>
    public virtual void AnimateIdle()
    {
        animation["idle"].time = 0.125f * 30;
        animation.CrossFade("idle");	
    }

    public virtual void AnimateRun()
    {
        // Restarts only when run is not already playing, so repeated calls while chasing do not
        // jump back to the start offset of about 0.417 seconds.
        if (!animation.IsPlaying("run"))	
        {
            animation["run"].time = 0.5f / 24 * 20;
            animation.CrossFade("run");	
        }
    }

    public virtual void AnimateMeleeAttack1()
    {
        animation["melee_attack1"].time = 12.083333f;
        animation.CrossFade("melee_attack1");
    }

    public virtual void AnimateMeleeAttack2()
    {
        animation["melee_attack2"].time = 0.4f * 33.333333f;
        animation.CrossFade("melee_attack2");
    }

    public virtual void AnimateFireShot()
    {
        animation["archer_fire_shot"].time = 21.25f;
        animation["archer_fire_shot"].speed = 0.8f;
        animation.CrossFade("archer_fire_shot");	
    }

    public virtual void AnimateKnockedOver()
    {
        animation["knocked_over"].time = 14.583333f;
        animation.CrossFade("knocked_over");	
    }

    public virtual void AttackedByBomb()
    {
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Loses one point per sword hit; only reaching exactly zero knocks it over and schedules
    /// destruction one second later.
    /// </summary>
    public virtual void AttackedBySword()
    {
        health--;
        if (health == 0)
        {
            agent.Stop();
            AnimateKnockedOver();
            GameObject.Destroy(this.gameObject, 1);
        }
    }

    /// <summary>
    /// Surviving arrow hits play the second melee clip, and any health at or below zero counts as
    /// death.
    /// </summary>
    public virtual void AttackedByArrow()
    {
        health--;
        if (health > 0)
        {
            AnimateMeleeAttack2();
        }
        else
        {
            agent.Stop();
            AnimateKnockedOver();
            GameObject.Destroy(this.gameObject, 1);	
        }
    }

    public virtual void AttackByArrow()
    {
        AnimateFireShot();

        GameObject arrow = (GameObject)GameObject.Instantiate(arrowPrefab, arrowSpawnPoint.transform.position, arrowSpawnPoint.transform.rotation);		
        // The integer overload excludes the maximum, so 0, 1 or 2 picks the centre, left or right
        // target point with equal chance.
        int randomValue = UnityEngine.Random.Range(0, 3);
        if (randomValue == 0)
        {
            arrow.transform.LookAt(playerCenter.transform);	
        }
        else
        {
            if (randomValue == 1)
            {
                arrow.transform.LookAt(playerLeft.transform);
            }
            else
            {
                if (randomValue == 2)
                {
                    arrow.transform.LookAt(playerRight.transform);
                }
            }
        }
	
        // Pushes the arrow along its own forward axis, which LookAt turned toward the chosen
        // target, and removes it after 5 seconds whether it hit or not.
        arrow.rigidbody.AddRelativeForce(Vector3.forward * 5000);
        GameObject.Destroy(arrow, 5);
    }

    public virtual void AttackBySword()
    {
        AnimateMeleeAttack1();	
        // The player loses 20 health for each swing started; ShouldAttackBySword blocks a new
        // swing while melee_attack1 plays.
        playerScript.AttackedBySword();
    }

    public virtual bool ShouldIdle()
    {
        return !animation.isPlaying;	
    }

    public virtual bool ShouldAttackBySword()
    {
        bool shouldAttackBySword = Vector3.Distance(player.transform.position, transform.position) < 15;
        if (shouldAttackBySword)
        {
            shouldAttackBySword = !animation.IsPlaying("melee_attack1");	
        }

        return shouldAttackBySword;
    }

    public virtual bool ShouldAttackByArrow()
    {
        bool shouldAttackByArrow = !(Vector3.Distance(player.transform.position, transform.position) > 50);
        if (shouldAttackByArrow)
        {
            shouldAttackByArrow = !animation.IsPlaying("archer_fire_shot");		
        }

        if (shouldAttackByArrow)
        {
            shouldAttackByArrow = !animation.IsPlaying("melee_attack1");	
        }

        return shouldAttackByArrow;
    }

    public virtual bool ShouldFollowPlayer()
    {
        bool shouldFollowPlayer = Vector3.Distance(player.transform.position, transform.position) > 50;
        if (shouldFollowPlayer)
        {
            shouldFollowPlayer = Vector3.Distance(player.transform.position, transform.position) < 120;	
        }

        if (shouldFollowPlayer)
        {
            shouldFollowPlayer = !animation.IsPlaying("melee_attack1");	
        }

        if (shouldFollowPlayer)
        {
            shouldFollowPlayer = !animation.IsPlaying("archer_fire_shot");		
        }

        return shouldFollowPlayer;
    }

    public virtual void FollowPlayer()
    {
        agent.SetDestination(player.transform.position);
        if (!(agent.velocity.magnitude <= 0))
        {
            AnimateRun();
        }
    }

    public virtual void StopFollowPlayer()
    {
        agent.Stop();
    }

    public virtual void LookAtPlayer()
    {
        transform.LookAt(player.transform);
    }

    public virtual void Main()
    {
    }

}
