/*
 * Drives the damage display for a whole warbot. Init adds and initializes a ControllerDestroyModel
 * on each present surface object. SetDamage turns a damage fraction into a whole level, passes it
 * to every surface model and, in the Battle level, swaps fire effects and sounds on the scan
 * surface when the level crosses a stage boundary. _oldProc and _currentProc hold the last two
 * levels, and SetParticleForDamage compares them, so it must run after SetDamage has shifted them.
 * Init must come before SetDamage so each surface already has its model component.
 */
using UnityEngine;
using Net.Galreto.Warbots.Information;
using Net.Galreto.Warbots.GameObjectFactory;

public class ControllerDestroySystem : MonoBehaviour 
{	
	/// <summary>
	/// Set by Init; SetDamage skips the surface updates while it is null.
	/// </summary>
	private WarbotStructureControl mWarbot;
	/// <summary>
	/// Levels on the 0 to 10 scale produced by SetDamage; the starting 10 maps to stage 0, which
	/// has no fire effect.
	/// </summary>
	private float _currentProc=10;
	private float _oldProc=10;
	void Start () 
	{	
	}	

	// Update is called once per frame
	void Update () 
	{	
	}

	/// <summary>
	/// Each surface model is initialized with the name of its matching module object, which the
	/// model uses to find its damage data; the weapon slots are gated on the weapon object rather
	/// than on its surface.
	/// </summary>
	public void Init(WarbotStructureControl warbots)
	{
		mWarbot = warbots;
		if (mWarbot.SurfBase != null)
		{
			mWarbot.SurfBase.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfBase.GetComponent<ControllerDestroyModel>().Init(mWarbot.Base.name);		
		}
		
        if (mWarbot.SurfChasis != null)
		{
			mWarbot.SurfChasis.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfChasis.GetComponent<ControllerDestroyModel>().Init(mWarbot.Chasis.name);
		}

		if (mWarbot.SurfArmLeft != null)
		{
			mWarbot.SurfArmLeft.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfArmLeft.GetComponent<ControllerDestroyModel>().Init(mWarbot.ArmLeft.name);
		}

		if (mWarbot.SurfArmRight != null)
		{
			mWarbot.SurfArmRight.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfArmRight.GetComponent<ControllerDestroyModel>().Init(mWarbot.ArmRight.name);
		}

		if (mWarbot.SurfScan != null)
		{
			mWarbot.SurfScan.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfScan.GetComponent<ControllerDestroyModel>().Init(mWarbot.Scan.name);
		}

		if (mWarbot.WeaponD != null)
		{
			mWarbot.SurfWeaponD.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponD.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponD.name);
		}

		if (mWarbot.WeaponE != null)
		{
			mWarbot.SurfWeaponE.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponE.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponE.name);
		}

		if (mWarbot.WeaponF != null)
		{
			mWarbot.SurfWeaponF.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponF.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponF.name);
		}

		if (mWarbot.WeaponG != null)
		{
			mWarbot.SurfWeaponG.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponG.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponG.name);
		}

		if (mWarbot.WeaponH != null)
		{
			mWarbot.SurfWeaponH.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponH.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponH.name);
		}

		if (mWarbot.WeaponI != null)
		{
			mWarbot.SurfWeaponI.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponI.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponI.name);
		}

		if (mWarbot.WeaponK != null)
		{
			mWarbot.SurfWeaponK.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponK.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponK.name);
		}

		if (mWarbot.WeaponM != null)
		{
			mWarbot.SurfWeaponM.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponM.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponM.name);
		}

		if (mWarbot.WeaponN != null)
		{
			mWarbot.SurfWeaponN.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponN.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponN.name);
		}

		if (mWarbot.WeaponO != null)
		{
			mWarbot.SurfWeaponO.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponO.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponO.name);
		}

		if (mWarbot.WeaponP != null)
		{
			mWarbot.SurfWeaponP.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponP.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponP.name);
		}

		if (mWarbot.WeaponQ != null)
		{
			mWarbot.SurfWeaponQ.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponQ.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponQ.name);
		}

		if (mWarbot.WeaponY != null)
		{
			mWarbot.SurfWeaponY.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponY.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponY.name);
		}

		if (mWarbot.WeaponZ != null)
		{
			mWarbot.SurfWeaponZ.AddComponent<ControllerDestroyModel>();
			mWarbot.SurfWeaponZ.GetComponent<ControllerDestroyModel>().Init(mWarbot.WeaponZ.name);
		}
		
	}

	/// <summary>
	/// Maps each level to a stage: above 7 is 0, (4, 7] is 1, (2, 4] is 2 and [0, 2] is 3, while a
	/// negative level falls through to 0. For example, old 8 and new 6 give stages 0 and 1, so the
	/// effects change.
	/// </summary>
	public void SetParticleForDamage()
	{
		int OldIndexDamage=0;
		if(_oldProc>7f) OldIndexDamage=0;
		if(_oldProc<=7f && _oldProc>4f) OldIndexDamage=1;
		if(_oldProc<=4f && _oldProc>2f) OldIndexDamage=2;
		if(_oldProc<=2f && _oldProc>=0f) OldIndexDamage=3;

		int NewIndexDamage=0;
		if(_currentProc>7f) NewIndexDamage=0;
		if(_currentProc<=7f && _currentProc>4f) NewIndexDamage=1;
		if(_currentProc<=4f && _currentProc>2f) NewIndexDamage=2;
		if(_currentProc<=2f && _currentProc>=0f) NewIndexDamage=3;

		// On any stage change, all three fire effects and sounds are removed before the new pair
		// is added, so this method leaves at most one of each and stage 0 leaves none. For
		// example, stage 2 adds "robot_damage_on_fire_02" and "DAMAGED_WARBOT_2".
		if(OldIndexDamage!=NewIndexDamage)
		{
			NewEffectManager.EffectManager.Instance.DelEffect(mWarbot.SurfScan,"robot_damage_on_fire_03");
			NewEffectManager.EffectManager.Instance.DelEffect(mWarbot.SurfScan,"robot_damage_on_fire_02");
			NewEffectManager.EffectManager.Instance.DelEffect(mWarbot.SurfScan,"robot_damage_on_fire_01");			

			NewSoundManager.SoundsManager.Instance.DelSound(mWarbot.SurfScan,"DAMAGED_WARBOT_1");
			NewSoundManager.SoundsManager.Instance.DelSound(mWarbot.SurfScan,"DAMAGED_WARBOT_2");
			NewSoundManager.SoundsManager.Instance.DelSound(mWarbot.SurfScan,"DAMAGED_WARBOT_3");			
			if(NewIndexDamage>0)
			{
				NewEffectManager.EffectManager.Instance.AddEffect(mWarbot.SurfScan,"robot_damage_on_fire_0"+NewIndexDamage,0f,null);
				NewSoundManager.SoundsManager.Instance.AddSound(mWarbot.SurfScan,"DAMAGED_WARBOT_"+NewIndexDamage,0f,1f);
			}
		}
	}

	/// <summary>
	/// Expects a fraction: 0.73 becomes Mathf.Floor(7.3) = 7, the level that both the stage mapping
	/// and every surface model receive.
	/// </summary>
	public void SetDamage(float proc)
	{	
		proc = Mathf.Floor(proc*10);
		// Moving the current value into _oldProc before storing the new one gives
		// SetParticleForDamage the previous and current level to compare.
		_oldProc=_currentProc;
		_currentProc=proc;
		// Effects and sounds only change in the scene named "Battle"; surface tints update in any
		// scene.
		if(Application.loadedLevelName=="Battle")
			SetParticleForDamage();
		if (mWarbot != null)
		{

			// Every present surface receives the same level; its model does nothing when the level
			// is unchanged or when it has no damage data.
			if (mWarbot.SurfBase != null)
			{
				mWarbot.SurfBase.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfChasis != null)
			{
				mWarbot.SurfChasis.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfArmLeft != null)
			{
				mWarbot.SurfArmLeft.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfArmRight != null)
			{
				mWarbot.SurfArmRight.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfScan != null)
			{
				mWarbot.SurfScan.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponD != null)
			{
				mWarbot.SurfWeaponD.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponE != null)
			{
				mWarbot.SurfWeaponE.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponF != null)
			{
				mWarbot.SurfWeaponF.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponG != null)
			{
				mWarbot.SurfWeaponG.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponH != null)
			{
				mWarbot.SurfWeaponH.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponI != null)
			{
				mWarbot.SurfWeaponI.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponK != null)
			{
				mWarbot.SurfWeaponK.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponM != null)
			{
				mWarbot.SurfWeaponM.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponN != null)
			{
				mWarbot.SurfWeaponN.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponO != null)
			{
				mWarbot.SurfWeaponO.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponP != null)
			{
				mWarbot.SurfWeaponP.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponQ != null)
			{
				mWarbot.SurfWeaponQ.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponY != null)
			{
				mWarbot.SurfWeaponY.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
			
			if (mWarbot.SurfWeaponZ != null)
			{
				mWarbot.SurfWeaponZ.GetComponent<ControllerDestroyModel>().SetDamage(proc);
			}
		}
		
	}
}
