/*
 * Player controller that polls input from a coroutine started by Start. Bomb, fire and sword
 * actions each block further input for one second, vertical movement plays the run clip, anything
 * else idles, and frozen time makes the loop wait frame by frame. Fire and sword raycasts from the
 * screen centre remember a hit Enemy, and Update calls Kill on it only once the firing or sword
 * clip is past its midpoint. Enemies and orcs call Hurt and the Attacked methods, and reaching
 * zero health sets the lost flag that Status reads.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang;

[Serializable]
public class Player : MonoBehaviour
{
    public GameObject arrowPrefab;
    public GameObject bombPrefab;
    public int health;
    public int bombs;
    public int arrows;
    GameObject archer;
    /// <summary>
    /// The Enemy under the crosshair from the last shot or close swing; null means no kill is
    /// pending.
    /// </summary>
    Enemy enemy;
    AudioSource sword;
    AudioSource arrow;
    AudioSource footsteps;
    AudioSource grunt;

    /// <summary>
    /// Read by Status to show the end screen; won is set by Enemy.Kill.
    /// </summary>
    internal bool won;
    internal bool lost;

    public virtual IEnumerator Start()
    {
        // The visible archer model is looked up by name, and every animation call goes through it.
        archer = GameObject.Find("human_archer_animation");

        enemy = null;
        health = 80;
        bombs = 5;
        arrows = 10;
        won = false;
        lost = false;

        AudioSource[] audios = GetComponents<AudioSource>();

        // Relies on at least four AudioSource components, in this order.
        sword = audios[0];
        arrow = audios[1];
        footsteps = audios[2];
        grunt = audios[3];

        for (; ; )
        {
            // Time is frozen while a chest window is open; yielding null rechecks next frame
            // without reading input.
            if (Time.timeScale == 0)
            {
               yield return null;
            }
            else if (Input.GetButton("Bomb"))
            {
                Bomb();
                // Waiting a second after each action limits bombs, shots and swings to one per
                // second while the button is held.
                yield return new WaitForSeconds(1);
            }
            else if (Input.GetButton("Fire1"))
            {
                Fire();
                yield return new WaitForSeconds(1);
            }
            else if (Input.GetButton("Fire2"))
            {
                AttackBySword();
                yield return new WaitForSeconds(1);
            }
            else if (Mathf.Abs(Input.GetAxis("Vertical")) > 0.1f)
            {
                Move();
                yield return null;
            }
            else
            {
                Idle();
                yield return null;
            }
        }
    }

    public virtual void Update()
    {
        OnUpdate();
    }

    public virtual void OnFire1()
    {
        if (!(IsFiring()))
        {
            Fire();
        }
    }

    public virtual void OnFire2()
    {
        if (!(IsAttacking()))
        {
            AttackBySword();
        }
    }

    public virtual void Move()
    {
        archer.animation.CrossFade("run");
    }

    public virtual void Idle()
    {
        archer.animation.CrossFade("idle");
    }

    public virtual void OnMoving()
    {
        if (!IsFiring() && !IsAttacking())
        {
            archer.animation.CrossFade("run");
        }

        if (!(footsteps.isPlaying))
        {
            footsteps.Play();
        }
    }

    public virtual void OnIdle()
    {
        if (!IsFiring() && !IsAttacking())
        {
            archer.animation.CrossFade("idle");
        }

        footsteps.Stop();
    }

    public virtual void OnUpdate()
    {
        // Defers the kill while an attack clip is in its first half; for a 1 second clip, time 0.4
        // waits and time 0.6 kills.
        if (IsEnemyHitted() && !IsFiring() && !IsAttacking())
        {
            KillEnemy();	
        }
    }

    public virtual bool IsFiring()
    {
        bool firing = archer.animation.IsPlaying("archer_combat_fire");
        if (firing)
        {
            firing = archer.animation["archer_combat_fire"].time < archer.animation["archer_combat_fire"].length / 2;
        }

        return firing;
    }

    public virtual bool IsAttacking()
    {
        bool attacking = archer.animation.IsPlaying("melee_attack_1");
        if (attacking)
        {
            attacking = archer.animation["melee_attack_1"].time < archer.animation["melee_attack_1"].length / 2;
        }

        return attacking;
    }

    public virtual void Fire()
    {
        // With no arrows left nothing happens, not even the animation.
        if (arrows == 0)
        {
            return;
        }

        archer.animation.CrossFade("archer_combat_fire");

        arrow.Play();

        RaycastHit hitInfo;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0)), out hitInfo))
            enemy = hitInfo.collider.GetComponent<Enemy>();

        Vector3 origin = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, Camera.main.nearClipPlane));
        Quaternion orientation = Camera.main.transform.rotation;
        // The arrow spawns at the near clip plane in the screen centre, aimed along the camera's
        // view.
        GameObject fire = (GameObject)(GameObject.Instantiate(arrowPrefab, origin, orientation));
        fire.rigidbody.AddRelativeForce(Vector3.forward * 8000);

        arrows--;
    }

    public virtual void AttackBySword()
    {
        archer.animation.CrossFade("melee_attack_1");

        sword.PlayDelayed(0.3f);

        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        RaycastHit hitInfo = new RaycastHit();
        Physics.Raycast(ray, out hitInfo);
        if (hitInfo.collider == null)
        {
            return;
        }

        OrcArcher orcArcher = ((OrcArcher)(hitInfo.collider.gameObject.GetComponent(typeof(OrcArcher))));
        // Sword hits only count within 15 units; orcs take damage at once, while an Enemy is only
        // marked for OnUpdate to kill.
        if (!(hitInfo.distance >= 15) && !(orcArcher == null))
        {
            orcArcher.AttackedBySword();
        }

        if (hitInfo.distance < 15)
            enemy = hitInfo.collider.GetComponent<Enemy>();
    }

    public virtual void Bomb()
    {
        if (bombs == 0)
        {
            return;
        }

        Vector3 origin = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, Camera.main.nearClipPlane));
        Quaternion orientation = Camera.main.transform.rotation;
        GameObject bomb = (GameObject)(GameObject.Instantiate(bombPrefab, origin, orientation));
       bomb.rigidbody.AddRelativeForce(Vector3.forward * 80000);

        bombs--;
    }

    public virtual bool IsEnemyHitted()
    {
        return enemy != null;
    }
	
	public virtual void  KillEnemy (){
			if(enemy.isKilled == false)
			  enemy.Kill();                        
			enemy = null;
	}

    public virtual void Hurt()
    {
        // Every hit costs 10 health.
        health = health - 10;
        // Avoids restarting the grunt if it is already playing, while damage still applies on
        // every call.
        if (!(grunt.isPlaying))
        {
            grunt.PlayDelayed(0.3f);
        }

        // Starting from 80, the eighth 10 point hit brings health to 0 and sets lost.
        if (health <= 0)
        {
            lost = true;
        }
    }

    public virtual void AttackedBySword()
    {
        health = health - 20;
        if (health <= 0)
            lost = true;
    }

    public virtual void AttackedByArrow()
    {
        health = health - 10;
        if (health <= 0)
            lost = true;
    }

    public virtual void Main()
    {
    }

}
