/*
 * Animates a power-up pickup. At start it creates a separate ground-level object that carries a
 * static effect, and destroying the pickup destroys that object too. Each frame the pickup turns
 * its back toward the camera, keeping only yaw, and bobs around its starting height.
 */
using System;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Mission;
using UnityEngine;

public class PowerUpControl : MonoBehaviour {
    public Transform GameCamera;

    private Transform _trans;
    public int Id;
    public CharacterManager.PowerUpInfo PowerUpInfo;
    private float _originalY;
    private float _shiftY;

    private GameObject _effectGameObject;

	// Use this for initialization
	void Start ()
	{
	    _trans = transform;
        _originalY = _trans.localPosition.y;

        _effectGameObject = new GameObject();
        _effectGameObject.transform.position = new Vector3(_trans.localPosition.x, 0, _trans.localPosition.z);
        NewEffectManager.EffectManager.Instance.AddStaticEffect(_effectGameObject, "powerup_effect");
	}

    void OnDestroy()
	{
        UnityEngine.Object.Destroy(_effectGameObject);
	}
	
	// Update is called once per frame
	void Update()
	{
	    _trans.LookAt(GameCamera);
        // After LookAt, keeping only yaw and adding 180 degrees keeps the pickup upright and
        // facing away from the camera.
        _trans.localEulerAngles = new Vector3(0, _trans.localEulerAngles.y +180, 0);
        // Bobs one unit above and below the start height, one full cycle about every 2.1 s (2π /
        // 3).
        _trans.localPosition = new Vector3(_trans.localPosition.x, _originalY + Mathf.Sin(Time.time * 3.0f), _trans.localPosition.z);
    }
}
