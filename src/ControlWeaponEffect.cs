/*
 * Spawns countWeapons copies of one gun module by id, puts each at the same local offset next to
 * this object, and fires them all at Target from a FIRE button. Bot, _botTrans and _animation end
 * up holding the last copy spawned, so Update turns only that one toward Target.
 */
using Net.Galreto.Warbots.GameObjectFactory;
using UnityEngine;
using System.Collections.Generic;

public class ControlWeaponEffect : MonoBehaviour
{
    public string id;
    public GameObject Target;
    private Transform _targetTrans;

    public GameObject Bot;
    private Transform _botTrans;

    
    public int countWeapons = 6;
	void Start ()
	{
        mvWeapons = new List<GameObject>();
	    for (int i = 0; i < countWeapons; i++)
	    {
            Bot = GameObjectFactory.GetModuleTest(id, TargetModule.Guns);
            
            Bot.AddComponent<MoveShooter>();
            _botTrans = Bot.transform;
            _botTrans.parent = transform.parent;
            _botTrans.localPosition = Vector3.back * 3 + Vector3.left * 4;
            _animation = Bot.animation;
            _targetTrans = Target.transform;
            mvWeapons.Add(Bot);
        }
	}

    private Animation _animation;

    private List<GameObject> mvWeapons;
    private string _prevclip;
	// Update is called once per frame
	void Update ()
	{
        _botTrans.LookAt(_targetTrans);
        _botTrans.transform.localEulerAngles += Vector3.up;
	}

    public void OnGUI()
    {
        int posY = 0;
        if (GUI.Button(new Rect(100, 10 + posY * 25, 40, 20), "FIRE"))
        {
            foreach (var TurretControl in mvWeapons)
            {
                // Each spawned gun fires one shot from its own transform.
                WarbotControl.AddShoot(id, 1, 0, TurretControl.transform, Target);
            }
        }
    }
}
