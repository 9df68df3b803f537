/*
 * Spawns one creature through the factory, places it beside this object and draws a button for
 * each of its animations. The creature arrives through the CreateABO callback, and Clips, ctrl and
 * the transforms are set only there. Until then, Update skips on the null _aboTrans and OnGUI
 * skips on the null Clips. Each button also switches the attached MoveShooter, so only the move
 * clip walks the model.
 */
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Information;
using Net.Galreto.Warbots.Model;
using UnityEngine;
using Net.Galreto.Warbots.Mission;

public class ControlCreateEffect : MonoBehaviour
{    
    public AborigineRace ERace;
    public AborigineKind EKind;
    public GameObject Target;
    private Transform _targetTrans;

    public GameObject Abo;
    private Transform _aboTrans;
    private Animation _animation;
    private ModelAnimation Clips;
    private string _prevclip;
    private string model;
    private AborigineControl ctrl;
	void Start ()
	{
        GameObjectFactory.CreateAborigine(new AborigineStartState(1, 0,0,0,0,200,200){Kind = (int)EKind, Race = (int)ERace, Danger = 1, LifePhase = AborigineLifePhase.АКТИВНАЯ}, CreateABO);
	}

    private void CreateABO(GameObject abo)
    {
        Abo = abo;
        Abo.AddComponent<MoveShooter>();
        _aboTrans = Abo.transform;
        // Sharing this object's parent puts the offset below in the same local space as this
        // object.
        _aboTrans.parent = transform.parent;
        _aboTrans.localPosition = new Vector3(-8, 0, 3);
        ctrl = Abo.GetComponent<AborigineControl>();
        ctrl.IsCorpse = true;
        foreach (var surf in ctrl.SurfsAbo)
        {
            surf.gameObject.SetActive(true);
        }

        model = Abo.GetComponent<AborigineControl>().ModelId;
        _animation = Abo.animation;
        
        Debug.Log("modelid=" + model);
        Clips = AnimationClipModel.GetModelAnimationInformationByModel(model);
        _prevclip = "idle";
        AnimationManager.AnimationManager.Instance.AddAnimation(model, _animation, "idle", string.Empty);
        // Set in the same callback as _aboTrans, with no frame in between, so Update never calls
        // LookAt with a null target.
        _targetTrans = Target.transform;
    }

	// Update is called once per frame
	void Update ()
	{
	    if (_aboTrans != null)
	    {
	        _aboTrans.LookAt(_targetTrans);
	    }
	}

    public void OnGUI()
    {
        if (Clips == null) return;
        int posY = 0;
        // Buttons stack downward 25 pixels apart. posY advances only for listed clips, so skipped
        // corpse clips leave no gap.
        foreach (var clip in Clips.Animations)
        {
            if (!clip.Name.Contains("corpse"))
            {
                if (GUI.Button(new Rect(10, 10 + posY * 25, 80, 20), clip.Name))
                {
                    ctrl.AnimationControl.PlayOneAnimation(ctrl, clip.Name, Target);
                    _prevclip = clip.Name;
                    Abo.GetComponent<MoveShooter>().IsMove = clip.Name == "move";
                }
                posY++;
            }
        }
            if (GUI.Button(new Rect(10, 10 + posY * 25, 80, 20), "death_random"))
            {
                ctrl.AnimationControl.PlayOneAnimation(ctrl, "death", Target);
                _prevclip = "death";
                Abo.GetComponent<MoveShooter>().IsMove = false;
            }
    }
}
