/*
 * Animates a shield by stepping its material's _MainTex through Textures, one frame per
 * MAX_TIME_FRAME seconds. It destroys the object when TimeToDelete runs out or the frames end. In
 * the Start state the frame holds at IndexGlobalShoot, and SetStateShield to another state lets it
 * run on.
 */
using UnityEngine;

public class ShieldShoot : MonoBehaviour
{
	public enum ShieldEnum
	{
		FLash,
		Start,
		End
	}

	public int IndexGlobalShoot = 3;

	public Texture[] Textures;

	public float MAX_TIME_FRAME = 1.0f;

	private int Index = 0;

	private float currentTime = 0.0f;

	public System.Action OnActionDelete;

	public float TimeToDelete;

	private ShieldEnum shieldEnum;

	// Use this for initialization
	void Start () 
	{
	}

	public void Init(ShieldEnum shield)
	{
		shieldEnum = shield;
		if (Textures.Length > 0)
		{
			renderer.material.SetTexture("_MainTex", Textures[0]);
		}
		
		currentTime = 0.0f;
		Index = 0;

	}

	public void SetStateShield(ShieldEnum shield)
	{
		shieldEnum = shield;
		currentTime = 0.0f;
	}

	// Update is called once per frame
	void Update () 
	{
		TimeToDelete -= Time.deltaTime;
		if (TimeToDelete < 0.0f)
		{
			Destroy (gameObject);
		}

		currentTime += Time.deltaTime;
		if (currentTime >= MAX_TIME_FRAME)
		{
			currentTime = 0.0f;
			int previous = Index;
			Index++;
			// Example: with IndexGlobalShoot 3 in Start, the frame stays on 3. After End, Index
			// goes 4, 5 and so on, and when it reaches Textures.Length, OnActionDelete fires and
			// the object is destroyed.
			if (shieldEnum == ShieldEnum.Start && Index > IndexGlobalShoot)
			{
				Index = IndexGlobalShoot;
			}

			if (Index >= Textures.Length)
			{
				if (OnActionDelete != null)
				{
					OnActionDelete();
				}
				Destroy (gameObject);
			}
			else
			if (previous != Index)
			{
				renderer.material.SetTexture("_MainTex", Textures[Index]);
			}
		}
	}
}
