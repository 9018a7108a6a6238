/*
 * Melee monster driven by a per-frame series of guard checks: it idles when no clip plays, growls
 * at a random interval, runs and chases the player through its NavMeshAgent, and strikes when
 * within 2.8 units. Kill, called from the player, stops it, lowers the shared monster count, may
 * mark the game as won and asks the spawner for a replacement. The body is destroyed eight seconds
 * later.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Enemy : MonoBehaviour
{
    public GameObject player;
    public Status stat;
    public Spawner spawner;

    Player playerScript;
    /// <summary>
    /// Set by Kill; every Should check except ShouldRemove returns false once it is set.
    /// </summary>
    internal bool isKilled;
    float killedTime;
    float previousGrowl;
    /// <summary>
    /// Seconds between growls, picked once in Start; the integer Range overload gives a whole
    /// number from 10 to 19.
    /// </summary>
    float growlInterval;
    float previousDistance;
    NavMeshAgent agent;
    AudioSource sword;

    public virtual void Start()
    {
        isKilled = false;
        previousGrowl = Time.time;
        growlInterval = UnityEngine.Random.Range(10,20);

        agent = GetComponent<NavMeshAgent>();
		previousDistance = agent.remainingDistance;

        // Scene references are looked up by object name, overwriting whatever the inspector
        // assigned.
        player = GameObject.Find("Player");
        playerScript = player.GetComponent<Player>();
        stat = GameObject.Find("Status").GetComponent<Status>();
        spawner = GameObject.Find("Spawner").GetComponent<Spawner>();

        AudioSource[] audios = GetComponents<AudioSource>();
        // Needs at least two AudioSource components; the second is the sword sound, while growls
        // and the death sound use the audio property's source.
        sword = audios[1];
    }

    /// <summary>
    /// Every check runs each frame in this order, so several actions can happen in one frame.
    /// </summary>
    public virtual void Update()
    {
        if (ShouldIdle())
        {
            Idle();
        }

        if (ShouldGrowl())
        {
            Growl();
        }

        if (ShouldMove())
        {
            Move();
        }

        if (ShouldFollow())
        {
            Follow();
        }

        if (ShouldAttack())
        {
            Attack();
        }

        if (ShouldRemove())
        {
            Remove();
        }
    }
	
	public virtual bool ShouldIdle(){
    bool shouldIdle = !isKilled;

    if (shouldIdle)
    {
        shouldIdle = !animation.isPlaying;   
    }

    return shouldIdle;
	}
	
	public virtual void Idle (){
	    animation.CrossFade("idle");
	}
	
    public virtual bool ShouldGrowl()
    {
        bool shouldGrowl = !isKilled;
        if (shouldGrowl)
        {
            shouldGrowl = (Time.time - previousGrowl > growlInterval);
        }

        return shouldGrowl;
    }
	
	public virtual void  Growl (){
		audio.Play();
		previousGrowl = Time.time;
	}
	
	public virtual void  Kill (){
		isKilled = true;
		killedTime = Time.time;
		
		agent.Stop();
		
		animation.CrossFade("knock_over");
		collider.enabled = false;
		audio.Play();
		// Reaching zero marks the player as won; until the spawner has created 20 monsters, each
		// kill spawns one replacement.
		stat.monstersLeft = stat.monstersLeft- 1;
        if (stat.monstersLeft == 0)
        {
            playerScript.won = true;
        }
        if (spawner.total != 20)
            spawner.Spawn();
	}
	
	public virtual bool ShouldMove(){
	bool shouldMove = !isKilled;

    if (shouldMove)
    {
        shouldMove = !(agent.velocity.magnitude == 0);
    }
        if (shouldMove)
        {
            shouldMove = !animation.IsPlaying("melee_attack_1");
        }
            return shouldMove;
	}
	
	public virtual void Move (){
      animation.CrossFade("run");
            
	}
	
	public virtual bool ShouldFollow (){
		return !isKilled;
	}
	
	public virtual void Follow (){
		agent.SetDestination(player.transform.position);
	}
	
	public virtual bool ShouldAttack(){
    bool shouldAttack = !isKilled;

    if (shouldAttack)
    {
        shouldAttack = (Vector3.Distance(player.transform.position, transform.position) < 2.8f);
    }

    if (shouldAttack)
    {
        shouldAttack = !animation.IsPlaying("melee_attack_1");
    }

    if (shouldAttack)
    {
        shouldAttack = !playerScript.lost;
    }

    return shouldAttack;
	}
	
	public virtual void Attack (){
	    animation.CrossFade("melee_attack_1");
		
		// The sword sound trails by 0.3 seconds, but Hurt applies damage as soon as the attack
		// starts; ShouldAttack blocks a new attack while melee_attack_1 plays.
		sword.PlayDelayed( 0.3f  );
		
		playerScript.Hurt();
	}
	
	public virtual bool ShouldRemove(){
		bool shouldRemove = isKilled;

        if (shouldRemove)
        {
            // Leaves the knocked-over body in place for 8 seconds before Remove destroys it.
            shouldRemove = (Time.time - killedTime > 8);
        }

        return shouldRemove;
	}
	
	public virtual void Remove (){
	    Destroy(gameObject);
	}

    public virtual void Main()
    {
    }
}
