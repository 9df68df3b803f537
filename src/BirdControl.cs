/*
 * Drives one ambient bird. It spawns within about 200 units of the camera's ground position, a few
 * units up. It then drifts along a horizontal direction that turns slowly, with a sine bob on top,
 * and steers its base height back when it leaves the 3 to 9 band. Once it strays more than 250
 * units from the camera, it asks the characters manager to remove it.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using Net.Galreto.Warbots.ModelExt;

public class BirdControl : MonoBehaviour
{
    private Vector2 _direction;

    private float _height;
    private Vector2 _newDirection;

    private Transform _trans;

    public Transform GameCamera;

    public int IdBird;

    private Vector3 _originalPos;

    private float _lastChangeDirection;

    private void Start()
    {
        this._trans = this.transform;

        var pos = GameCamera.localPosition;
        pos.y = 0;

        // The offset is a 50-unit step in a random direction plus up to 150 more from a second
        // random sample.
        pos += (50 * UnityEngine.Random.insideUnitCircle.normalized + 150*UnityEngine.Random.insideUnitCircle).ToVector3();

        pos += Vector3.up * UnityEngine.Random.Range(4, 6);

        this._trans.position = pos;

        this._direction = this.NewDirection();

        // _height is the vertical drift added each frame, not an absolute height.
        this._height = UnityEngine.Random.Range(-0.02f, 0.02f);

        this._newDirection = this.NewDirection();

        this._trans.LookAt(_trans.localPosition + this._direction.ToVector3());

        this._originalPos = this._trans.localPosition;

        this._lastChangeDirection = Time.time + UnityEngine.Random.Range(0f, 3f);

    }

    public Vector2 NewDirection()
    {

        // This is a base of 0.02 on both axes plus up to 0.1 in a random direction, applied per
        // frame because Update adds it without deltaTime.
        return Vector2.one * 0.02f + UnityEngine.Random.insideUnitCircle * 0.1f;
    }

    private void Update()
    {
        var newY = Mathf.Sin(Time.time/2) * 2;

        var movingVec = new Vector3(_direction.x, _height, _direction.y);

        // _originalPos holds the accumulated path, and the ±2 sine bob is added only to the shown
        // position so it never builds up.
        _originalPos += movingVec;

        _trans.localPosition = _originalPos + Vector3.up * newY;

        if (_originalPos.y < 3)
        {
            _height = UnityEngine.Random.Range(0, 0.02f);
        }
        if (_originalPos.y > 9)
        {
            _height = UnityEngine.Random.Range(-0.02f, 0.0f);
        }

        if (Time.time - this._lastChangeDirection > 4)
        {
            this._newDirection = this.NewDirection();
            this._lastChangeDirection = Time.time;
        }

        // Lerping by deltaTime/3 each frame eases toward the target picked every 4 seconds instead
        // of snapping to it.
        this._direction = Vector2.Lerp(this._direction, this._newDirection, Time.deltaTime / 3);

        _trans.LookAt(_trans.localPosition +_direction.ToVector3());
    }

    private void FixedUpdate()
    {
        if(Vector3.Distance(_trans.localPosition, GameCamera.localPosition) > 250)
        {
            CreateScene.Instance.CharactersManager.RemoveBird(IdBird);
        }

    }
}
