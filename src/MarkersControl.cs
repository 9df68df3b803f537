/*
 * Keeps the large minimap's markers in step with the scene: visit points, path segments, landing
 * and target points, and warbot and aborigine markers. It also carves a fog-of-war texture from
 * the positions of the player's own bots. Positions are stored as proportions of the map, found by
 * dividing world coordinates by GlobalSizeMap.SizeCoordX/Y. Marker objects are pooled: surplus
 * visit and path markers are hidden, not destroyed. Every two seconds UpdateFog first runs
 * CheckMyBotInArea, which shows or hides enemy markers. It then clears fog around each own bot and
 * uploads the texture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Net.Galreto.Warbots.ModelExt;
using Net.Galreto.Warbots.Model;

public class MarkersControl : MonoBehaviour
{
    public enum TypeMarkers {
        Start,
        VisitPoint,
        Warbot,
        Aborigine,
        End
    }
    /// <summary>
    /// Maximum world distance from the average position of the own bots at which an enemy warbot
    /// marker stays visible. It is compared against the Target transforms' world positions.
    /// </summary>
    private const float DistanceForMyBot = 130;

    public GameObject PrefabStart;
    public GameObject PrefabVisitpoint;
    public GameObject PrefabWarbot;
    public GameObject PrefabLine;
    public GameObject PrefabAborigine;
    public GameObject PrefabEnd;
    public Transform MiniMapBig;
    /// <summary>
    /// The fog quad is kept at the same local position and scale as MiniMapBig, so fog pixels line
    /// up with map proportions.
    /// </summary>
    public UITexture MiniMapBigFog;
    public Texture2D MiniMapBigFogTex;
    private bool isaddstart = false;

    /// <summary>
    /// Single preview marker for a tapped spot. It is shown by SetPreVisitPoint and hidden again
    /// once SendAddVisipPoint submits it.
    /// </summary>
    public MarkerControl PreVisitPoint;
    public MarkerControl LandingPoint;
    public MarkerControl TargetPoint;
    /// <summary>
    /// Pool of visit point markers. Index i shows the i-th coordinate given to UpdateVisitPoints,
    /// and its Id equals that index.
    /// </summary>
    private List<MarkerControl> VisitPoints = new List<MarkerControl>();
    private List<CharacterMarkerControl> WarbotPoints = new List<CharacterMarkerControl>();
    private List<CharacterMarkerControl> AboriginePoints = new List<CharacterMarkerControl>();
    private List<LineMarkerControl> PathPoints = new List<LineMarkerControl>();
    /// <summary>
    /// The marker currently highlighted by SelectPoint. RemoveVisitPoint sends its Id and clears
    /// it.
    /// </summary>
    private MarkerControl _selectedPoint = null;
    private List<Vector2> TempPreVisitPoints = new List<Vector2>();

    void Start()
    {
        CoverAddButton(true);
        CoverRemoveButton(true);
        // Fog refresh runs at once and then every 2 seconds, not every frame. SetPixel over many
        // circles is costly.
        InvokeRepeating("UpdateFog", 0f, 2F);
    }

    void Update()
    {
    }

    /// <summary>
    /// When the map is shown, it is centred on the first entry of WarbotPoints, whichever bot that
    /// is. The loop breaks on its first item, so it only reads the first element.
    /// </summary>
    void OnEnable()
    {
        if (WarbotPoints.Count > 0)
        {
            CharacterMarkerControl myWarbot = null;
            foreach (CharacterMarkerControl point in WarbotPoints)
            {
                myWarbot = point;
                break;
            }
            if (myWarbot != null)
            {
                // An offset of scale*(0.5-proportion) moves that marker's spot to the centre. With
                // scale.x 2000 and ProportionX 0.25, localPosition.x becomes 500. The fog quad is
                // then moved to the same x and y.
                MiniMapBig.localPosition = new Vector3(MiniMapBig.localScale.x * (0.5f - myWarbot.ProportionX), MiniMapBig.localScale.y * (0.5f - myWarbot.ProportionY), MiniMapBig.localPosition.z);
                MiniMapBigFog.transform.localPosition = new Vector3(MiniMapBig.localPosition.x, MiniMapBig.localPosition.y, MiniMapBigFog.transform.localPosition.z);
            }
        }
    }
    private void CoverAddButton(bool isCover)
    {
    }
    private void CoverRemoveButton(bool isCover)
    {
    }

    /// <summary>
    /// Places the preview marker at map proportions, then asks the scene to check the matching
    /// world point. The add button stays covered until ValidateVisitPoint(true) arrives.
    /// </summary>
    public void SetPreVisitPoint(float proportionX, float proportionY)
    {
        PreVisitPoint.map = MiniMapBig;
        PreVisitPoint.ProportionX = proportionX;
        PreVisitPoint.ProportionY = proportionY;
        Debug.Log("SET PREVISITPOINT ACTIVE");
        NGUITools.SetActive(PreVisitPoint.gameObject, true);
        CoverAddButton(true);
        // Proportions are turned back into world coordinates by multiplying with the map size.
        // This reverses the division used everywhere else.
        CreateScene.Instance.ValidateAddVisitPoint(proportionX * GlobalSizeMap.SizeCoordX, proportionY * GlobalSizeMap.SizeCoordY);
    }

    /// <summary>
    /// Callback for the check started in SetPreVisitPoint. A false result leaves the add button
    /// covered.
    /// </summary>
    public void ValidateVisitPoint(bool result)
    {        
        if (result)
        {
            CoverAddButton(false);           
        }
    }

    /// <summary>
    /// Submits the preview point only while its marker is active, so a second press without a new
    /// tap does nothing. The GameObject argument is unused.
    /// </summary>
    public void SendAddVisipPoint(GameObject ignore)
    {
        if (PreVisitPoint.gameObject.activeSelf)
        {
            CreateScene.Instance.MapAddVisitPoint(PreVisitPoint.ProportionX * GlobalSizeMap.SizeCoordX, PreVisitPoint.ProportionY * GlobalSizeMap.SizeCoordY);
            NGUITools.SetActive(PreVisitPoint.gameObject, false);
            CoverAddButton(true);
        }

    }
    
    /// <summary>
    /// Requires a selection: _selectedPoint must be set by SelectPoint beforehand, because its Id
    /// and DeSelect are used directly.
    /// </summary>
    public void RemoveVisitPoint(GameObject ignore)
    {
        CreateScene.Instance.RemoveVisitPoint(_selectedPoint.Id);
        _selectedPoint.DeSelect();
        _selectedPoint = null;
        CoverRemoveButton(true);
    }

    /// <summary>
    /// Toggle selection. Clicking a new marker moves the highlight to it. Clicking the selected
    /// marker again clears the selection and re-covers the remove button.
    /// </summary>
    public void SelectPoint(GameObject point)
    {
        if (_selectedPoint != null)
        {
            if (_selectedPoint.gameObject != point)
            {
                _selectedPoint.DeSelect();
                _selectedPoint = point.GetComponent<MarkerControl>();
                _selectedPoint.Select();
                CoverRemoveButton(false);
            }
            else
            {
                _selectedPoint.DeSelect();
                _selectedPoint = null;
                CoverRemoveButton(true);
            }
        }
        else
        {
            _selectedPoint = point.GetComponent<MarkerControl>();
            _selectedPoint.Select();
            CoverRemoveButton(false);
        }
    }

    /// <summary>
    /// Syncs the marker pool to the coordinate list. The pool grows when the list is longer and
    /// never shrinks. With a pool of 1 and 3 coordinates, markers with Ids 1 and 2 are created,
    /// then all three are placed and shown. A later list of 2 hides the third marker.
    /// </summary>
    public void UpdateVisitPoints(List<FloatCoord> listVisitPoints)
    {
        if (listVisitPoints.Count > VisitPoints.Count)
        {
            for (int count = listVisitPoints.Count - VisitPoints.Count, i = 0; i < count; i++)
            {
                GameObject point = (GameObject)GameObject.Instantiate(PrefabVisitpoint);
                point.transform.parent = this.transform;
                point.transform.localScale = Vector3.one;
                MarkerControl ctrl = point.GetComponent<MarkerControl>();
                ctrl.map = MiniMapBig;
                ctrl.ProportionX = 0;
                ctrl.ProportionY = 0;
                // The Id is taken before Add, so it equals the marker's index in VisitPoints.
                ctrl.Id = VisitPoints.Count;
                VisitPoints.Add(ctrl);
                UIEventListener.Get((GameObject)point).onClick = new UIEventListener.VoidDelegate(this.SelectPoint);
                NGUITools.SetActive(point, false);
            }
        }
        // Marker i takes coordinate i. Markers past the end of the list are deactivated rather
        // than removed, so they can be reused.
        int _i = 0;
        foreach (MarkerControl ctrl in VisitPoints)
        {
            if (_i < listVisitPoints.Count)
            {
                // World coordinates become 0..1 map proportions. A point at half of SizeCoordX
                // gives ProportionX 0.5.
                ctrl.ProportionX = listVisitPoints[_i].X / GlobalSizeMap.SizeCoordX;
                ctrl.ProportionY = listVisitPoints[_i].Y / GlobalSizeMap.SizeCoordY;
                NGUITools.SetActive(ctrl.gameObject, true);
            }
            else NGUITools.SetActive(ctrl.gameObject, false);
            _i++;
        }
    }

    /// <summary>
    /// Draws the route as line segments. N points give N-1 segments, and segment i runs from point
    /// i to point i+1. Coordinates are passed to the line markers as they are, without dividing by
    /// the map size.
    /// </summary>
    public void UpdatePathPoints(List<FloatCoord> listPathPoints)
    {
        // New lines are created only when more segments are needed than the pool holds. The loop
        // then creates listPathPoints.Count minus pool size. For 4 points and an empty pool, 4
        // lines are made, and the loop below shows 3 of them.
        if ((listPathPoints.Count-1) > PathPoints.Count)
        {
            for (int count = listPathPoints.Count - PathPoints.Count, i = 0; i < count; i++)
            {
                GameObject line = (GameObject)GameObject.Instantiate(PrefabLine);
                line.transform.parent = this.transform;
                line.transform.localScale = Vector3.one;
                LineMarkerControl ctrl = line.GetComponent<LineMarkerControl>();
                ctrl.Map = MiniMapBig;
                ctrl.PointStart = Vector2.zero;
                ctrl.PointEnd = Vector2.zero;
                ctrl.Id = PathPoints.Count;
                PathPoints.Add(ctrl);
                // Path lines get the same click handler as visit points.
                UIEventListener.Get((GameObject)line).onClick = new UIEventListener.VoidDelegate(this.SelectPoint);
                NGUITools.SetActive(line, false);
            }
        }
        int _i = 0;
        foreach (LineMarkerControl ctrl in PathPoints)
        {
            // Only indices below Count-1 have a following point to end the segment. Later pool
            // entries are hidden.
            if (_i < listPathPoints.Count-1)
            {
                ctrl.PointStart = listPathPoints[_i].ToVector2();
                ctrl.PointEnd = listPathPoints[_i+1].ToVector2();
                NGUITools.SetActive(ctrl.gameObject, true);
            }
            else NGUITools.SetActive(ctrl.gameObject, false);
            _i++;
        }
    }
    /// <summary>
    /// Lazily creates the landing marker on the first call. Later calls only move it.
    /// </summary>
    public void UpdateLandingPoint(float x, float y)
    {
        if (LandingPoint == null)
        {
            GameObject startPoint = (GameObject)GameObject.Instantiate(PrefabStart);
            startPoint.transform.parent = this.transform;
            startPoint.transform.localScale = Vector3.one;
            LandingPoint = startPoint.GetComponent<MarkerControl>();
            LandingPoint.map = MiniMapBig;
            LandingPoint.ProportionX = x / GlobalSizeMap.SizeCoordX;
            LandingPoint.ProportionY = y / GlobalSizeMap.SizeCoordY;
        }
        else
        {
            LandingPoint.ProportionX = x / GlobalSizeMap.SizeCoordX;
            LandingPoint.ProportionY = y / GlobalSizeMap.SizeCoordY;
        }
    }
    /// <summary>
    /// Same lazy create-then-move pattern as UpdateLandingPoint, using the end prefab.
    /// </summary>
    public void UpdateTargetPoint(float x, float y)
    {
        if (TargetPoint == null)
        {
            GameObject endPoint = (GameObject)GameObject.Instantiate(PrefabEnd);
            endPoint.transform.parent = this.transform;
            endPoint.transform.localScale = Vector3.one;
            TargetPoint = endPoint.GetComponent<MarkerControl>();
            TargetPoint.map = MiniMapBig;
            TargetPoint.ProportionX = x / GlobalSizeMap.SizeCoordX;
            TargetPoint.ProportionY = y / GlobalSizeMap.SizeCoordY;
        }
        else
        {
            TargetPoint.ProportionX = x / GlobalSizeMap.SizeCoordX;
            TargetPoint.ProportionY = y / GlobalSizeMap.SizeCoordY;
        }
    }

    /// <summary>
    /// Markers for other players' bots (my == false) get the enemy danger colour and start
    /// inactive. CheckMyBotInArea makes them visible only when they come near the own bots. Own
    /// bots keep the prefab's colours.
    /// </summary>
    public void AddWarbotPoint(float radius, Transform target,int id, bool my = false)
    {
        GameObject myPoint = (GameObject)GameObject.Instantiate(PrefabWarbot);
        myPoint.transform.parent = this.transform;
        myPoint.transform.localScale = Vector3.one;
        CharacterMarkerControl myCtrl = myPoint.GetComponent<CharacterMarkerControl>();
        myCtrl.Map = MiniMapBig;
        myCtrl.Target = target;
        myCtrl.Radius = radius;
        myCtrl.Id = id;
        myCtrl.IsMyBot = my;
        if (!my)
        {
            UISprite point = myCtrl.APoint;
            Color color = CreateScene.ColorsDangerType[DangerType.ENEMY_BOT];
            myCtrl.Point.color = color;
            point.color = color;
            myCtrl.gameObject.SetActive(false);
        }
        WarbotPoints.Add(myCtrl);
    }
    /// <summary>
    /// Aborigine markers are coloured by their danger type from CreateScene.ColorsDangerType.
    /// Unlike enemy warbots, they are left active.
    /// </summary>
    public void AddAboriginePoint(float radius, Transform target, int id, DangerType dangerType)
    {
        GameObject point = (GameObject)GameObject.Instantiate(PrefabAborigine);
        point.transform.parent = this.transform;
        point.transform.localScale = Vector3.one;
        CharacterMarkerControl ctrl = point.GetComponent<CharacterMarkerControl>();
        ctrl.Map = MiniMapBig;
        ctrl.Target = target;
        ctrl.Radius = radius;
        ctrl.Id = id;
        UISprite apoint = ctrl.APoint;
        Color color = CreateScene.ColorsDangerType[dangerType];
        ctrl.Point.color = color;
        apoint.color = color;
        AboriginePoints.Add(ctrl);
    }
    /// <summary>
    /// Destroys the GameObject of every marker with this id and drops it from the list. An unknown
    /// id changes nothing, and duplicate ids are all removed.
    /// </summary>
    public void RemoveWarbotPoint(int id)
    {
        WarbotPoints.RemoveAll(new Predicate<CharacterMarkerControl>(delegate(CharacterMarkerControl ctrl)
        {
            if (ctrl.Id == id)
            {
                GameObject.Destroy(ctrl.gameObject);
                return true;
            }
            return false;
        }));
    }

    public void RemoveAboriginePoint(int id)
    {
        AboriginePoints.RemoveAll(new Predicate<CharacterMarkerControl>(delegate(CharacterMarkerControl ctrl)
        {
            if (ctrl.Id == id)
            {
                GameObject.Destroy(ctrl.gameObject);
                return true;
            }
            return false;
        }));
    }

    /// <summary>
    /// Visibility of enemy markers is refreshed first. This runs even on the ticks where fog setup
    /// returns early below.
    /// </summary>
    public void UpdateFog()
    {
        CheckMyBotInArea();
        {
            // Alpha 0 is used as a multiplier in Circle, so every pixel it touches becomes fully
            // transparent.
            Color color = new Color(0, 0, 0, 0); ;
            // One-time setup, skipped if a texture was assigned in the inspector. It waits,
            // returning early, until the map has a texture to read the aspect ratio from.
            if (MiniMapBigFogTex == null)
            {
                Texture mmbt = MiniMapBig.GetComponent<UITexture>().mainTexture;
                if (mmbt == null)
                {
                    return;
                }
                MiniMapBigFogTex = (Texture2D)MiniMapBigFog.mainTexture;
                // The width is 100 texels and the height follows the map's aspect ratio in integer
                // arithmetic. A 1024x512 map texture gives 156*512/1024 = 78 rows.
                MiniMapBigFogTex.Resize(100, 156 * mmbt.height / mmbt.width);
                MiniMapBigFog.transform.localScale = MiniMapBig.localScale;
                MiniMapBigFog.transform.localPosition = new Vector3(MiniMapBig.localPosition.x, MiniMapBig.localPosition.y, MiniMapBigFog.transform.localPosition.z);
                Color[] aColor = new Color[MiniMapBigFogTex.width * MiniMapBigFogTex.height];
                for (int i = 0; i < aColor.Length; i++)
                {
                    // The fog starts fully opaque black. Cleared areas are never refilled, so
                    // revealed ground stays revealed.
                    aColor[i] = new Color(0, 0, 0, 1);
                }
                MiniMapBigFogTex.SetPixels(0, 0, MiniMapBigFogTex.width, MiniMapBigFogTex.height, aColor);
            }
            foreach (CharacterMarkerControl point in WarbotPoints)
            {
                if (point.IsMyBot)
                {
                    point.Update();
                    // Proportions are scaled to texel coordinates. A bot at ProportionX 0.5 on a
                    // 100-wide texture is centred on column 50. The radius is scaled by the width
                    // only.
                    Soldcircle(MiniMapBigFogTex, (int)(point.ProportionX * MiniMapBigFogTex.width), (int)(point.ProportionY * MiniMapBigFogTex.height), (int)(point.ProportionR * MiniMapBigFogTex.width), color);
                }
            }
            // SetPixel changes are not shown until Apply uploads them.
            MiniMapBigFogTex.Apply();
        }
    }
    /// <summary>
    /// Fills a disc by drawing concentric rings of radius 0 to r-1. A radius of 0 or less draws
    /// nothing.
    /// </summary>
    void Soldcircle(Texture2D tex, int cx, int cy, int r, Color col)
    {
        for (int i = 0; i < r; i++)
        {
            this.Circle(tex, cx, cy, i, col);
        }
    }

    /// <summary>
    /// Integer circle walk over one octant, mirrored into all eight. Each plotted pixel is paired
    /// with the pixel one row further from cy. Rather than setting a colour, it multiplies the
    /// existing alpha by col.a.
    /// </summary>
    void Circle(Texture2D tex, int cx, int cy, int r, Color col)
    {
        int x = r;
        int err = 0 - r;
        // For r = 3 the loop runs i = 0..3, since ceil(3/1.414) = 3. x goes 3, 3, 2, 1, so the
        // plotted offsets are (0,3), (1,3), (2,2) and (3,1) with their mirrors.
        float octantEnd = Mathf.Ceil(r / Mathf.Sqrt(2));
        for (int i = 0; i <= octantEnd; i++)
        {
            Color pix = tex.GetPixel(cx + i, cy + x);
            pix.a *= col.a;
            tex.SetPixel(cx + i, cy + x, pix);
            pix = tex.GetPixel(cx + i, (cy + x) + 1);
            pix.a *= col.a;
            tex.SetPixel(cx + i, (cy + x) + 1, pix);
            pix = tex.GetPixel(cx + i, cy - x);
            pix.a *= col.a;
            tex.SetPixel(cx + i, cy - x, pix);
            pix = tex.GetPixel(cx + i, (cy - x) - 1);
            pix.a *= col.a;
            tex.SetPixel(cx + i, (cy - x) - 1, pix);

            pix = tex.GetPixel(cx - i, cy + x);
            pix.a *= col.a;
            tex.SetPixel(cx - i, cy + x, pix);
            pix = tex.GetPixel(cx - i, (cy + x) + 1);
            pix.a *= col.a;
            tex.SetPixel(cx - i, (cy + x) + 1, pix);
            pix = tex.GetPixel(cx - i, cy - x);
            pix.a *= col.a;
            tex.SetPixel(cx - i, cy - x, pix);
            pix = tex.GetPixel(cx - i, (cy - x) - 1);
            pix.a *= col.a;
            tex.SetPixel(cx - i, (cy - x) - 1, pix);


            pix = tex.GetPixel(cx + x, cy + i);
            pix.a *= col.a;
            tex.SetPixel(cx + x, cy + i, pix);
            pix = tex.GetPixel(cx + x, (cy + i) + 1);
            pix.a *= col.a;
            tex.SetPixel(cx + x, (cy + i) + 1, pix);
            pix = tex.GetPixel(cx - x, cy + i);
            pix.a *= col.a;
            tex.SetPixel(cx - x, cy + i, pix);
            pix = tex.GetPixel(cx - x, (cy + i) + 1);
            pix.a *= col.a;
            tex.SetPixel(cx - x, (cy + i) + 1, pix);
            pix = tex.GetPixel(cx + x, cy - i);
            pix.a *= col.a;
            tex.SetPixel(cx + x, cy - i, pix);
            pix = tex.GetPixel(cx + x, (cy - i) - 1);
            pix.a *= col.a;
            tex.SetPixel(cx + x, (cy - i) - 1, pix);
            pix = tex.GetPixel(cx - x, cy - i);
            pix.a *= col.a;
            tex.SetPixel(cx - x, cy - i, pix);
            pix = tex.GetPixel(cx - x, (cy - i) - 1);
            pix.a *= col.a;
            tex.SetPixel(cx - x, (cy - i) - 1, pix);
            // err tracks how far the point drifts outside the circle. Once it turns positive, x
            // steps one column inward and err is corrected by 2-2x using the old x.
            err += 2 * i + 1;
            if (err > 0)
            {
                err += 2 - 2 * x--;
            }
        }
    }

    /// <summary>
    /// Averages the world positions of the own bots' targets. It then shows each enemy warbot
    /// marker within DistanceForMyBot of that average and hides the rest.
    /// </summary>
    public void CheckMyBotInArea()
    {
        Vector3 position = new Vector3(0, 0, 0);
        int num = 0;
        foreach (CharacterMarkerControl point in WarbotPoints)
        {
            if (point.IsMyBot)
            {
                position += point.Target.position;
                num++;
            }
        }
        position /= num;
        // Own bots at (0,0,0) and (100,0,0) average to (50,0,0). An enemy at (50,0,150) is 150
        // away, which is over 130, so it is hidden.
        foreach (CharacterMarkerControl point in WarbotPoints)
        {
            if (point.IsMyBot == false)
            {
                float distance = Vector3.Distance( position, point.Target.position);
                if (distance > DistanceForMyBot)
                {
                    // SetActive is called only on a change of state, to avoid redundant activation
                    // every tick.
                    if (point.gameObject.activeSelf) point.gameObject.SetActive(false);
                }
                else
                {
                    if (!point.gameObject.activeSelf) point.gameObject.SetActive(true);
                }
            }
        }
    }
}
