/*
 * Flies a missile of one of three kinds under physics, steering it and ending it on impact or
 * timeout. Start sets the speed and lifetime for the kind and launches OnAction, which sets
 * homingFlag after a short delay. FixedUpdate then moves aimPoint to where the screen-centre ray
 * hits, picks or keeps a target, turns toward it when Seeker is on, sets the rigidbody velocity
 * and runs the hit test for the kind. Tomahock blasts an area where the player aims, Enemy flies
 * at the camera and reports damage to GameManager, and Patriot intercepts the tagged object
 * nearest the view centre.
 */
using UnityEngine;
using System.Collections;

public class MoverMissile : MonoBehaviour 
{
	public float damping = 3.0f;
    public GameObject target;
    public string targettag;

    bool locked;
    int timetolock;
    public bool Seeker;

    public float Speed = 80.0f;
    public float SpeedMax = 80.0f;
    public float SpeedMult = 1.0f;

    public Vector3 Noise = new Vector3(20f, 20f, 20f);

    public int distanceLock = 5000;
    public int DulationLock = 4000;

    public float LifeTime = 5f;

    /// <summary>
    /// Minimum dot between the missile's forward and the direction to the target; below it the lock
    /// drops. At 0.5 the target must stay within 60 degrees of the nose.
    /// </summary>
    public float targetlockdirection = 0.5f;

    float timeCount;
    public GameObject explosion;
    public GameObject patriotExplosion;

    public float radius = 50f;

    public GameObject trail;

	public GameObject skid;

    private GameObject[] enemy;

    /// <summary>
    /// Helper object created in Start that marks the world point Tomahock and Enemy missiles chase.
    /// </summary>
    GameObject aimPoint;

	public enum MissileInfo
	{
		Tomahock,
        Enemy,
        Patriot
	}

	public MissileInfo currentMissile;

	public Texture2D range;

    /// <summary>
    /// Set once by OnAction. It lets FixedUpdate retarget Tomahock and Enemy missiles.
    /// </summary>
    bool homingFlag;

    // Use this for initialization
    void Start()
    {
        timeCount = Time.time;
        // Every missile self-destructs after LifeTime; the Patriot's extra Destroy at 1.5 s ends
        // it sooner. aimPoint dies with it.
        Object.Destroy(gameObject, LifeTime);
        aimPoint = new GameObject("Target");
		Object.Destroy(aimPoint, LifeTime);
        Object.Destroy(trail, 15.0f);

		switch(currentMissile)
		{
		case MissileInfo.Tomahock:
			// Speed is applied through fixedDeltaTime, so 10000 at a 0.02 s step gives 200 units a
			// second.
			Speed = 10000.0f;
			break;
		case MissileInfo.Patriot:
            Object.Destroy(gameObject, 1.5f);
            Speed = 20000.0f;
			break;
		case MissileInfo.Enemy:
			Speed = 5000.0f;
			break;
		}
		StartCoroutine(OnAction());
    }

    IEnumerator OnAction()
    {
		// Until homingFlag is set FixedUpdate does not retarget, so the missile flies straight for
		// 0.3 s (Tomahock) or 0.1 s (Enemy).
		if(currentMissile == MissileInfo.Tomahock)
		{
			yield return new WaitForSeconds(0.3f);
		}
		else if(currentMissile == MissileInfo.Enemy)
		{
			yield return new WaitForSeconds(0.1f);
        
		}
		else if(currentMissile == MissileInfo.Patriot)
		{
			// Patriot waits one frame, then takes the first tagged object as its first target.
			// FixedUpdate later replaces it with the one nearest the camera.
			yield return new WaitForEndOfFrame();
			enemy = GameObject.FindGameObjectsWithTag(targettag);

			if(enemy.Length > 0)
			{
				target = enemy[0];
			}
		}
        homingFlag = true;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
		if (GlobalInfo.MainGameInfo.pauseFlag)
			return;
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));

        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            // aimPoint moves only when the centre ray hits a collider; on a miss it keeps its last
            // position.
            aimPoint.transform.position = hit.point;
            if (homingFlag)
            {
				if(currentMissile == MissileInfo.Tomahock)
				{
                	target = aimPoint;
				}
				else if(currentMissile == MissileInfo.Enemy)
				{
					// Enemy missiles chase the camera position rather than the aimed point.
					aimPoint.transform.position = Camera.main.transform.position;
					target = aimPoint;
				}
            }
        }
		
        if (Seeker)
        {
            // timetolock counts fixed steps: 4000 steps at 0.02 s is 80 s before any search within
            // distanceLock.
            if (timetolock > DulationLock)
            {
                // The search runs only with no target and no lock. It picks the closest tagged
                // object inside distanceLock and then sets locked.
                if (locked == false && !target)
                {
                    float tmptargetdist = Mathf.Infinity;
                    if (GameObject.FindGameObjectsWithTag(targettag).Length > 0)
                    {
                        GameObject[] tmptargets = GameObject.FindGameObjectsWithTag(targettag);

                        for (int i = 0; i < tmptargets.Length; i++)
                        {
                            if (tmptargets[i])
                            {
                                float tmpdistance = Vector3.Distance(tmptargets[i].transform.position, this.transform.position);
                                if (distanceLock > tmpdistance)
                                {
                                    if (tmptargetdist > tmpdistance)
                                    {
                                        tmptargetdist = tmpdistance;
                                        target = tmptargets[i];
                                    }

                                    locked = true;
                                }


                            }
                        }
                    }
                }
            }
            else
            {
                timetolock++;
            }


            if (target)
            {
                // damping grows by 1 each step while tracking, so the blend Time.fixedDeltaTime *
                // damping climbs from 0.08 (damping 4 at a 0.02 s step) to 1 at damping 50, when
                // the missile snaps to face the target.
                damping += 1.0f;
                Quaternion targetrotation;
                targetrotation = Quaternion.LookRotation(target.transform.position - this.transform.position);
                this.transform.rotation = Quaternion.Slerp(this.transform.rotation, targetrotation, Time.fixedDeltaTime * damping);
                Vector3 toTarget = (target.transform.position - this.transform.position).normalized;
                float dotTarget = Vector3.Dot(toTarget, this.transform.forward);

                // Dropping the target here lets the seeker search again on a later step.
                if (dotTarget < targetlockdirection)
                {
                    target = null;
                }
            }
            else
            {
                locked = false;
            }
        }
        // Speed grows by SpeedMult per step only while it is below SpeedMax.
        if (Speed < SpeedMax)
        {
            Speed += SpeedMult;
        }
        // Noise adds a random offset of up to plus or minus its value on each axis every step, so
        // the flight wobbles.
        rigidbody.velocity = new Vector3(transform.forward.x * Speed * Time.fixedDeltaTime + Random.Range(-Noise.x, Noise.x),
                                                transform.forward.y * Speed * Time.fixedDeltaTime + Random.Range(-Noise.y, Noise.y),
                                                transform.forward.z * Speed * Time.fixedDeltaTime + Random.Range(-Noise.z, Noise.z));

        if (currentMissile == MissileInfo.Tomahock)
        {
            // The ray looks ahead two steps of travel, for example 8 units at 200 units a second
            // and a 0.02 s step, so a hit is caught before the missile moves past it.
            if (Physics.Raycast(transform.position, transform.forward, out hit, (rigidbody.velocity * Time.fixedDeltaTime * 2.0f).magnitude))
            {
                Vector3 tmpPoint = new Vector3(hit.point.x, hit.point.y + 3, hit.point.z);

                Instantiate(explosion, tmpPoint, Quaternion.identity);

                Instantiate(skid, tmpPoint, Quaternion.identity);

				// Every collider within radius of the hit point whose object is tagged Tank,
				// Soldier, Building or AlliedTank is sent 70 damage. Receivers without Damage are
				// skipped.
				Collider[] hitObjs = Physics.OverlapSphere(hit.point, radius);

				
				foreach(Collider hitObj in hitObjs)
				{
					if(hitObj.gameObject.CompareTag("Tank") || hitObj.collider.CompareTag("Soldier") 
						|| hitObj.collider.CompareTag("Building") || hitObj.collider.CompareTag("AlliedTank"))
					{
						hitObj.gameObject.SendMessage("Damage", 70f, SendMessageOptions.DontRequireReceiver);
					}
				}

                // Unparenting the trail keeps it visible for 0.7 s after the missile is destroyed.
                trail.transform.parent = null;
                Destroy(trail, 0.7f);
                Destroy(this.gameObject);
                Destroy(aimPoint);

                Resources.UnloadUnusedAssets();
            }
        }
        else if (currentMissile == MissileInfo.Enemy)
        {
            // The missile counts as hitting the player when it is no lower than 5 units below the
            // camera and within 20 units of it.
            if (this.transform.position.y >= Camera.main.transform.position.y - 5.0f && Vector3.Distance(this.transform.position, Camera.main.transform.position) < 20.0f)
            {
                GameObject.Find("GameManager").SendMessage("OnDamage", 20f, SendMessageOptions.DontRequireReceiver);
                Destroy(this.gameObject);
                Destroy(aimPoint);

                Resources.UnloadUnusedAssets();
            }
        }
        else if (currentMissile == MissileInfo.Patriot)
        {
            // Each step Patriot rescans the tagged objects and keeps the one nearest the camera
            // that is under 7000 units away and within about 37 degrees of view (dot above 0.8).
            // If none qualifies, the previous target stays.
            float dist = 7000;
            if (GameObject.FindGameObjectsWithTag(targettag).Length > 0)
            {
                GameObject[] tmptargets = GameObject.FindGameObjectsWithTag(targettag);

                for (int i = 0; i < tmptargets.Length; i++)
                {
                    float val = Vector3.Dot(Camera.main.transform.forward, (tmptargets[i].transform.position - Camera.main.transform.position).normalized);

                    if (tmptargets[i] && val > 0.8f)
                    {
                        float tmpdistance = Vector3.Distance(tmptargets[i].transform.position, Camera.main.transform.position);
                        if (dist > tmpdistance)
                        {
                            dist = tmpdistance;
                            target = tmptargets[i];
                        }

                    }
                }

                if (target != null)
                {
                    if (Vector3.Distance(target.transform.position, this.transform.position) < 20.0f)
                    {
                        Destroy(this.gameObject);
                        Destroy(target);
                        Destroy(aimPoint);

                        // Destroy takes effect at the end of the frame, so target's position can
                        // still be read for the explosion.
                        Instantiate(patriotExplosion, target.transform.position, Quaternion.identity);

                    }
                }
                else
                {
                    // With no target at all, the missile blows up where it is.
                    Destroy(this.gameObject);
                    Destroy(aimPoint);

                    Instantiate(patriotExplosion,  this.transform.position, Quaternion.identity);
                }
            }
        }
    }

    void OnGUI()
    {
        float val = Vector3.Dot(Camera.main.transform.forward, (transform.position - Camera.main.transform.position).normalized);

		// Only Enemy missiles near the view centre get a 40-pixel marker.
		if(val < 0.9f || currentMissile != MissileInfo.Enemy  || GlobalInfo.MainGameInfo.pauseFlag)
			return;

        Vector3 vec = Camera.main.WorldToScreenPoint(this.transform.position);

		GUI.DrawTexture (new Rect(vec.x - 20.0f, (Screen.height - vec.y) - 20.0f, 40, 40), range);
    }
}
