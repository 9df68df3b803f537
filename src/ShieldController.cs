/*
 * Creates and tracks hit effects on a bot's shield. Each ShootShield record pairs an id with an
 * instantiated shield, placed on the line from the target toward the bot and facing along it.
 * Shoot makes a one-off flash and only fires when the target is within Radius. StartShoot,
 * UpdateShoot and EndShoot handle a lasting hit by id: they create the shield, then move it and
 * keep it alive, then switch it to its ending animation. Shields destroy themselves through
 * ShieldShoot's timer, and Update drops records whose object is gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShootShield {

	/// <summary>
	/// UpdateShoot and EndShoot look hits up by Id. Find returns the first match, so with a
	/// repeated id only the oldest record is touched.
	/// </summary>
	public long Id;
	public bool Delete = false;
	public GameObject shield;

}

/// <summary>
/// Контроллер щита
/// </summary>
public class ShieldController : MonoBehaviour {

	public float Radius;

	public GameObject PrefafShield;

	public List<ShootShield> mvShootShield;

	// луч попадание
	private Ray ray;
	//луч отталкивания
	private Ray rayToHit;

	// Use this for initialization
	void Start () 
	{
		mvShootShield = new List<ShootShield>();
	}

    /// <summary>
    /// Создание щита
    /// </summary>
    /// <param name="position">куда встанет щит</param>
    /// <param name="normal">под каким углом повернётся щит</param>
    /// <returns>Готовый щит</returns>
    private GameObject CreateShield(Vector3 position,  Vector3 normal, ShieldShoot.ShieldEnum state)
    {
		GameObject shield = (GameObject)Instantiate(PrefafShield);
		shield.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
		shield.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		shield.GetComponent<ShieldShoot>().Init(state);

		// The offset is 0.0035 along the shield's local up. It is computed before the rotation
		// below is set, so it follows the prefab's own rotation.
		shield.transform.localPosition = position + shield.transform.TransformDirection(Vector3.up * 0.0035f); 
		// FromToRotation turns the shield's current forward onto the target-to-bot direction.
		shield.transform.rotation = Quaternion.FromToRotation(shield.transform.TransformDirection(Vector3.forward), normal);     

		return shield;
	}
	
	/// <summary>
	/// Выстрел ограничения
	/// </summary>
	/// <param name="position">Позиция бота</param>
	/// <param name="positionTarget">Позиция точки применения ограничения</param>
	/// <returns>попало/непопало</returns>
	public bool Shoot(Vector3 position, Vector3 positionTarget, long id)
	{
		// Example: a bot at (0,0,0), a target at (0,0,6) and Radius 5 give distance 6 > 5, so no
		// shield is made and the method returns false.
		if (Vector3.Distance(position, positionTarget) > this.Radius)
		{
			return false;
		}

		//Выстрел всегда попадает
		this.ray = new Ray(positionTarget, position - (positionTarget)); //луч попадания в щит	
		// GetPoint measures Radius from the target, not from the bot. With the bot at (0,0,0), the
		// target at (0,0,3) and Radius 5, the direction is (0,0,-1) and the shield lands at
		// (0,0,-2).
		Vector3 finalPosition = this.ray.GetPoint(this.Radius);//получаем финальную позицию щита
		Vector3 normal = this.ray.direction;   
		GameObject shield = this.CreateShield(finalPosition, normal, ShieldShoot.ShieldEnum.FLash);
		ShootShield shootShield = new ShootShield();
		shootShield.Delete = false;
		shootShield.Id = id;
		shootShield.shield = shield;
		// The shield lives 2 seconds unless UpdateShoot resets this, so a lasting hit stays alive
		// while updates arrive within 2 seconds.
		shootShield.shield.GetComponent<ShieldShoot>().TimeToDelete = 2.0f;

		mvShootShield.Add(shootShield);

		return true;
	}

	/// <summary>
	/// Unlike Shoot, there is no distance check here, so a shield is always created.
	/// </summary>
	public void StartShoot(Vector3 position, Vector3 positionTarget, long id)
	{
		//Выстрел всегда попадает
		this.ray = new Ray(positionTarget, position - (positionTarget)); //луч попадания в щит
		Vector3 finalPosition = this.ray.GetPoint(this.Radius);//получаем финальную позицию щита
		Vector3 normal = this.ray.direction;   
		GameObject shield = this.CreateShield(finalPosition, normal, ShieldShoot.ShieldEnum.Start);
		ShootShield shootShield = new ShootShield();
		shootShield.Delete = false;
		shootShield.Id = id;
		shootShield.shield = shield;
		shootShield.shield.GetComponent<ShieldShoot>().TimeToDelete = 2.0f;
		
		mvShootShield.Add(shootShield);
	}

	public void UpdateShoot(Vector3 position, Vector3 positionTarget, long id)
	{        
		// An unknown id or an already destroyed shield makes the update a no-op.
		ShootShield shootShield = mvShootShield.Find(go => go.Id == id);
		if (shootShield == null)
		{
			return;
		}

		if (shootShield.shield == null)
		{
			return;
		}

		shootShield.shield.GetComponent<ShieldShoot>().TimeToDelete = 2.0f;

		this.ray = new Ray(positionTarget, position - (positionTarget)); //луч попадания в щит	
		Vector3 finalPosition = this.ray.GetPoint(this.Radius);//получаем финальную позицию щита
		Vector3 normal = this.ray.direction;        

		shootShield.shield.transform.localPosition = finalPosition + shootShield.shield.transform.TransformDirection( Vector3.up * 0.0035f);
		// The rotation is built from Vector3.forward, so it does not depend on the shield's
		// previous orientation.
		shootShield.shield.transform.localRotation = Quaternion.FromToRotation(Vector3.forward, normal);  

	}

	public void EndShoot(long id)
	{
		ShootShield shootShield = mvShootShield.Find(go => go.Id == id);
		if (shootShield == null)
			return;
		
		if (shootShield.shield == null)
			return;

		// Only the animation state changes here; removal still comes from the timeout or from
		// running out of frames.
		shootShield.shield.GetComponent<ShieldShoot>().SetStateShield(ShieldShoot.ShieldEnum.End);
	}


	// Update is called once per frame
	void Update () 
	{
		// One dead record at most is removed per frame. The break is required because changing a
		// List during foreach would throw on the next step.
		foreach(ShootShield data in mvShootShield)
		{
			if (data.shield == null)
			{
				mvShootShield.Remove(data);
				break;
			}
		}
	}
}
