/*
 * Builds a preview war bot from prefabs loaded from Resources, keeping one index per part kind.
 * Start loads the five part lists and builds once, and each Next or Prev handler steps one index
 * with wraparound and rebuilds. A rebuild clears StartPoint and creates the stance. Parts are then
 * nested by child name: bases go under the stance's "root" children, arms or a scan under the
 * base's "root" children, and weapons under each arm's "root" children. The labels show the name
 * of each part in use.
 */
using UnityEngine;
using Net.Galreto.Warbots.Logger;

public class WarBotConstructor : MonoBehaviour {
	
	private Object[] Stances;
	private Object[] Bases;
	private Object[] Arms;
	private Object[] Weapons;
	private Object[] Scans;
	
	public Transform StartPoint;
	
	private int _currentStance = 0;
	private int _currentBase = 0;
	private int _currentArm = 0;
	private int _currentWeapon = 0;
	private int _currentScan = 0;
	
	private string _baseRoot = "root";
	private string _armRoot = "root";
	private string _weaponRoot = "root";
	private string _headRoot = "head";
	
	public UILabel Lscan;
	public UILabel Lweapon;
	public UILabel Larm;
	public UILabel Lbase;
	public UILabel Lstance;
	
	// Use this for initialization
	void Start () 
	{
		Stances = Resources.LoadAll("Characters/Models/WarBots/Stances",typeof(GameObject));
		Bases = Resources.LoadAll("Characters/Models/WarBots/Bases",typeof(GameObject));
		Arms = Resources.LoadAll("Characters/Models/WarBots/Arms",typeof(GameObject));
		Weapons = Resources.LoadAll("Characters/Models/WarBots/Weapons",typeof(GameObject));
		Scans = Resources.LoadAll("Characters/Models/WarBots/Scans",typeof(GameObject));
		
		// Only four lists are required. Scans is indexed only when a base has a child whose name
		// contains both "root" and "head".
		if (Stances.Length == 0 || Bases.Length == 0 || Arms.Length == 0 || Weapons.Length == 0)
		{
			Log.Error("ERROR!!!! Dont load some part prefabs of WarBots");
			return;
		}
		
		RebuildWarBot();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	private void RebuildWarBot()
	{
		for (int i = 0; i < StartPoint.childCount; i++)
		{
			// Destruction is deferred until the end of the frame, so children are not removed
			// mid-loop and the index walk visits each old child.
			Object.DestroyObject(StartPoint.GetChild(i).gameObject);
		}
		
		GameObject obj = (GameObject)Instantiate(Stances[_currentStance]);
		
		obj.transform.parent = StartPoint;
		obj.transform.localPosition = Vector3.zero;
		Lstance.text = "stance\n" +  Stances[_currentStance].name;
		
		BuildBase(obj);
	}
	
	private void BuildBase(GameObject obj)
	{
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			// Names are matched in lower case by substring. Every matching child gets its own
			// base, so a stance with two "root" children gets two bases.
			if (obj.transform.GetChild(i).name.ToLower().Contains(_baseRoot))
			{
				GameObject _base = (GameObject)Instantiate(Bases[_currentBase]);
				_base.transform.parent = obj.transform.GetChild(i).transform;
				_base.transform.localScale = new Vector3(1, 1, 1);
				_base.transform.localPosition = Vector3.zero;
				_base.transform.localRotation = Quaternion.identity;
				Lbase.text = "base\n" +  Bases[_currentBase].name;
				BuildArm(_base);
			}
		}
	}
	
	private void BuildArm(GameObject obj)
	{
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			if (obj.transform.GetChild(i).name.ToLower().Contains(_armRoot))
			{
				// A "root" child that also contains "head" gets a scan instead of an arm and no
				// weapon.
				if (obj.transform.GetChild(i).name.ToLower().Contains("head"))
				{
					GameObject scan = (GameObject)Instantiate(Scans[_currentScan]);
					scan.transform.parent = obj.transform.GetChild(i).transform;
					scan.transform.localScale = new Vector3(1, 1, 1);
					scan.transform.localPosition = Vector3.zero;
					scan.transform.localRotation = Quaternion.identity;
					Lscan.text = "scan\n" +  Scans[_currentScan].name;
					continue;
				}
				
				GameObject arm = (GameObject)Instantiate(Arms[_currentArm]);
				arm.transform.parent = obj.transform.GetChild(i).transform;
				arm.transform.localScale = new Vector3(1, 1, 1);
				// The arm is mirrored on z with scale -1 when the lowercase child name contains
				// the letter "l" anywhere.
				if (obj.transform.GetChild(i).name.ToLower().Contains("l"))
				{
					arm.transform.localScale = new Vector3(1, 1, -1);
				}
				arm.transform.localPosition = Vector3.zero;
				arm.transform.localRotation = Quaternion.identity;
				Larm.text = "arm\n" +  Arms[_currentArm].name;
				
				BuildWeapon(arm);
			}
		}
	}
	
	private void BuildWeapon(GameObject obj)
	{
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			if (obj.transform.GetChild(i).name.ToLower().Contains(_weaponRoot))
			{
				GameObject wep = (GameObject)Instantiate(Weapons[_currentWeapon]);
				wep.transform.parent = obj.transform.GetChild(i).transform;
				wep.transform.localScale = new Vector3(1, 1, 1);
				wep.transform.localPosition = Vector3.zero;
				wep.transform.localRotation = Quaternion.identity;
				Lweapon.text = "weapon\n" +  Weapons[_currentWeapon].name;
			}
		}
	}
	
	private void onStanceNext()
	{		
		// Wraps around: with three stances, index 2 steps to 0. The Prev handlers wrap 0 back to
		// the last index.
		if (_currentStance == Stances.Length - 1)
		{
			_currentStance = 0;
		}
		else
		{
			_currentStance += 1;
		}
		RebuildWarBot();
		Log.Debug("click");
	}
	
	private void onStancePrev()
	{
		if (_currentStance == 0)
		{
			_currentStance = Stances.Length - 1;
		}
		else
		{
			_currentStance -= 1;
		}
		RebuildWarBot();
	}
	
	private void onBaseNext()
	{
		if (_currentBase == Bases.Length - 1)
		{
			_currentBase = 0;
		}
		else
		{
			_currentBase += 1;
		}
		RebuildWarBot();
	}
	
	private void onBasePrev()
	{
		if (_currentBase == 0)
		{
			_currentBase = Bases.Length - 1;
		}
		else
		{
			_currentBase -= 1;
		}
		RebuildWarBot();
	}
	
	private void onArmNext()
	{
		if (_currentArm == Arms.Length - 1)
		{
			_currentArm = 0;
		}
		else
		{
			_currentArm += 1;
		}
		RebuildWarBot();
	}
	
	private void onArmPrev()
	{
		if (_currentArm == 0)
		{
			_currentArm = Arms.Length - 1;
		}
		else
		{
			_currentArm -= 1;
		}
		RebuildWarBot();
	}
	
	private void onWeaponNext()
	{
		if (_currentWeapon == Weapons.Length - 1)
		{
			_currentWeapon = 0;
		}
		else
		{
			_currentWeapon += 1;
		}
		RebuildWarBot();
	}
	
	private void onWeaponPrev()
	{
		if (_currentWeapon == 0)
		{
			_currentWeapon = Weapons.Length - 1;
		}
		else
		{
			_currentWeapon -= 1;
		}
		RebuildWarBot();
	}
	
	private void onScanNext()
	{
		if (_currentScan == Scans.Length - 1)
		{
			_currentScan = 0;
		}
		else
		{
			_currentScan += 1;
		}
		RebuildWarBot();
	}
	
	private void onScanPrev()
	{
		if (_currentScan == 0)
		{
			_currentScan = Scans.Length - 1;
		}
		else
		{
			_currentScan -= 1;
		}
		RebuildWarBot();
	}
}
