/*
 * Moves a warbot between server-reported positions. SetStart places it. Each SetState sets a new
 * target, mapping Y to world z, and sets the speed equal to the remaining distance, so Update
 * reaches the target in about one second. Movement stops once more than 1.5 s pass without a new
 * state.
 */
using System;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Mission;
using UnityEngine;

public class WarbotCharacterControllNew : BaseControl
{
    public byte BotID;
    public Int64 AccountId;
    public Transform CashTrans;
    public Transform TransBase;
    public Material Track; // гусенички
    public float Pitch;
    public WarbotStructureControl StructureControl;
    public Warbot StructureWarbot;
    public ControllerDestroySystem DestroySystem;
    public Vector3 PositionWarbots;
    public Vector3 PositionToWarbots;
    public float smoothTime = 0.9f;

    private Quaternion _fromAngle;
    private Quaternion _toAngle;
    private float Speed;
    private Vector3 velocity = Vector3.zero;
    private Vector3 Direction;
    private float timeToState;

    private void Start()
    {
    }

    private void FixedUpdate()
    {
    }

    private void Update()
    {
        // When the timer passes 1.5 s, speed drops to zero, and Update returns early until
        // SetState sets a new speed and resets the timer.
        if (timeToState > 1.5f)
        {
            Speed = 0;
            timeToState = 0;
        }
        if (Speed == 0)
            return;
        timeToState = timeToState + Time.deltaTime;

        PositionWarbots = Vector3.MoveTowards(PositionWarbots, PositionToWarbots, Time.deltaTime * Speed);
        CashTrans.localPosition = PositionWarbots;
    }

    public virtual void SetState(CharacterDiffProperty diffProperty)
    {
        if (diffProperty.DirtyX)
        {
            PositionToWarbots.x = diffProperty.X;
        }
        if (diffProperty.DirtyY)
        {
            PositionToWarbots.z = diffProperty.Y;
        }
        // Speed equals distance, so a target 4 units away is approached at 4 units per second and
        // reached in one second.
        Speed = Vector3.Distance(PositionToWarbots, PositionWarbots);
        // Turns toward the target to capture _toAngle, then restores the old rotation so the body
        // does not turn yet.
        _fromAngle = CashTrans.localRotation;
        CashTrans.LookAt(PositionToWarbots);
        _toAngle = CashTrans.localRotation;
        CashTrans.localRotation = _fromAngle;
        Vector3 dirVector = PositionToWarbots - PositionWarbots;

        float length = dirVector.magnitude;

        Direction = dirVector / length;
        timeToState = 0;
    }

    public virtual void SetStart(CharacterProperty startProperty)
    {
        PositionWarbots = new Vector3(startProperty.X, 0f, startProperty.Y);
        PositionToWarbots = PositionWarbots;
    }

}
