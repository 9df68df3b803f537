/*
 * Edits and saves per-health damage layouts for one module model. Start spawns the module named by
 * NameModuleToExplosion with a destroy shader, loads any saved damage levels into mvDamageModel
 * and builds the health menu. Clicking the model toggles point indices in mvPointDamage, the
 * working set. Choosing a menu entry clears that set and refills it from the closest saved level;
 * 'SAVE DAMAGE' copies the set into the chosen level, and 'Save To File' writes every level as
 * XML. Shooting does nothing until a menu entry has been chosen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Net.Galreto.Warbots.Core;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Information;
using UnityEngine;
using Random = UnityEngine.Random;

public class ExplosionController : MonoBehaviour
{
    /// <summary>
    /// Used in Shoot to turn the mouse position into a ray, so it must be assigned in the
    /// inspector.
    /// </summary>
    public Camera camera;

    /// <summary>
    /// Passed to the model factory and the XML loader, and also used as the saved file name.
    /// </summary>
    public string NameModuleToExplosion = "Shasi";
    public string Shasi = "W10000000004";
    public string Body = "W30000000010";
    public string LeftHand = "W20000000006";
    public string RightHand = "W20000000007";
    public string Scaner = "W40000000002";

    enum enumDamage
    {
        HEALTH_0,
        HEALTH_10,
        HEALTH_20,
        HEALTH_30,
        HEALTH_40,
        HEALTH_50,
        HEALTH_60,
        HEALTH_70,
        HEALTH_80,
        HEALTH_90,
    }

    float Damage = 0;

    private GameObject Model;

    /// <summary>
    /// Saved damage levels, one entry per health index; FindForIndex sorts it by index before
    /// searching.
    /// </summary>
    List<DamageModel> mvDamageModel;

    /// <summary>
    /// Point indices currently marked as damaged on the model; Shoot toggles entries in it and the
    /// buttons copy it to and from mvDamageModel.
    /// </summary>
    List<int> mvPointDamage;

    private string[] list;

    private bool picked;
    /// <summary>
    /// -1 means nothing is chosen yet. Popup.List writes the selected row here, and the value
    /// doubles as the health level (0 to 10).
    /// </summary>
    private int listEntry = -1;
    private GUIStyle listStyle;
    private bool showList;


    void Start()
    {
        Model = AddNewObjectDiffuseSpecularDestroy(new Vector3(0, 0, 0));

        mvDamageModel = new List<DamageModel>();
        mvPointDamage = new List<int>();


        Destroys pDestroys = ModelToDestroyXML.LoadFile(NameModuleToExplosion);

        if (pDestroys != null)
        {
            // Health levels 0 to 10 match the eleven menu rows. Levels with no points are left
            // out, so FindForIndex falls back to a lower saved level for them.
            for (int i = 0; i < 11; i++)
            {
                var point = pDestroys.GetDamagePoint(i);
                if (point.Count > 0)
                {
                    var damage = new DamageModel();
                    damage.mIndexDamage = i;
                    damage.mvPointDamage = new List<int>();

                    damage.mvPointDamage.AddRange(point);

                    mvDamageModel.Add(damage);
                }
            }
        }

        InitMenu();
    }

    /// <summary>
    /// Spawns the module, parents it under this object and prepares it for editing. A MeshCollider
    /// built from its mesh lets Shoot's raycast hit it, ControllerModule takes the damage marks,
    /// and wireframe backs the 'Show WIRE' button. The original textures are read before the shader
    /// is swapped and then set again, together with the checker texture tiled twice as
    /// _TextureExplosion.
    /// </summary>
    GameObject AddNewObjectDiffuseSpecularDestroy(Vector3 position)
    {
        GameObject go = GameObjectFactory.GetModuleTestInner(NameModuleToExplosion, null);

        // The factory returns an object two levels down. Its grandparent is what gets attached
        // here, and its parent is reset to the local origin.
        go.transform.parent.parent = this.gameObject.transform;
        go.transform.parent.localPosition = new Vector3(0, 0, 0);

        go.transform.localScale = new Vector3(1, 1, 1);


        Mesh meshModule;
        

        // Static meshes come from MeshFilter and skinned ones from SkinnedMeshRenderer.
        if (go.GetComponent<MeshFilter>() != null)
        {
            meshModule = go.GetComponent<MeshFilter>().mesh;
        }
        else
        {
            meshModule = go.GetComponent<SkinnedMeshRenderer>().sharedMesh;
        }

        go.AddComponent<MeshCollider>();
        go.GetComponent<MeshCollider>().sharedMesh = meshModule;

        go.AddComponent<ControllerModule>();
        go.AddComponent<wireframe>();

      

        // Reading .material gives the renderer its own material instance, so the later
        // sharedMaterial edits change that instance rather than an asset shared with other
        // objects.
        Texture mainTexture = go.GetComponent<Renderer>().material.GetTexture("_MainTex");

        Texture specular = go.GetComponent<Renderer>().material.GetTexture("_BumpMap");


        Texture2D textureExplosion = Resources.Load("Textures/Paint/checker") as Texture2D;

        Debug.Log("texture "+textureExplosion);

        go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Custom/DiffuseSpecularDestroy");
        go.GetComponent<Renderer>().material.SetTexture("_MainTex", mainTexture);

        go.GetComponent<Renderer>().sharedMaterial.SetTexture("_BumpMap", specular);

        go.GetComponent<Renderer>().sharedMaterial.SetFloat(("_SpecPower"), 0.4f);
        go.GetComponent<Renderer>().sharedMaterial.mainTextureOffset = Vector2.zero;


        go.GetComponent<Renderer>().sharedMaterial.SetTexture("_TextureExplosion", textureExplosion);

        go.GetComponent<Renderer>().sharedMaterial.SetTextureScale("_TextureExplosion", new Vector2(2, 2));

        return go;
    }

    /// <summary>
    /// Builds a further copy at a local position with the MultiPassExplosion shader. It carries
    /// over the main, bump, mask and stencil textures and sets three fixed stencil colors.
    /// </summary>
    void AddObjectNew(Vector3 position)
    {
        GameObject go = GameObjectFactory.GetModuleTestInner(NameModuleToExplosion, null);

        go.transform.parent.parent = this.gameObject.transform;
        go.transform.localPosition = position;

        go.transform.localScale = new Vector3(1, 1, 1);

        go.AddComponent<MeshCollider>();
        go.AddComponent<ControllerModule>();


        Texture mainTexture = go.GetComponent<Renderer>().material.GetTexture("_MainTex");

        Texture specular = go.GetComponent<Renderer>().material.GetTexture("_BumpMap");

        Texture mask = go.GetComponent<Renderer>().material.GetTexture("_Mask");

        Texture stencil = go.GetComponent<Renderer>().material.GetTexture("_Stencil");

        Texture2D explosion = Resources.Load("Textures/Paint/checker") as Texture2D;


        go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Custom/MultiPassExplosion");
        go.GetComponent<Renderer>().material.SetTexture("_MainTex", mainTexture);
        go.GetComponent<Renderer>().sharedMaterial.SetTexture("_BumpMap", specular);
        go.GetComponent<Renderer>().sharedMaterial.SetFloat(("_SpecPower"), 0.4f);
        go.GetComponent<Renderer>().sharedMaterial.mainTextureOffset = Vector2.zero;
        go.GetComponent<Renderer>().sharedMaterial.SetTexture("_Mask", mask);
        go.GetComponent<Renderer>().sharedMaterial.SetTexture("_Stencil", stencil);
        go.GetComponent<Renderer>().sharedMaterial.SetTexture("_Explosion", explosion);
        go.GetComponent<Renderer>().sharedMaterial.SetColor("_TextureStencilColor1", new Color32(102, 72, 46, 255));
        go.GetComponent<Renderer>().sharedMaterial.SetColor("_TextureStencilColor2", new Color32(231, 172, 103, 255));
        go.GetComponent<Renderer>().sharedMaterial.SetColor("_TextureStencilColor3", new Color32(251, 255, 217, 255));
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Shoot();
        }
    }

    // Fire a shot
    void Shoot()
    {
        // No health level is chosen yet (listEntry is -1), so clicks are ignored.
        if (listEntry < 0)
        {
            return;
        }

        Ray ray = camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            Debug.Log("Debug");

            // Only objects that carry ControllerModule can take damage marks.
            if (((Component) hit.transform).gameObject.GetComponent<ControllerModule>())
            {
                Debug.Log("Hit");

                // SetDamage paints at the hit point and returns the affected point indices, which
                // are merged into the working set below.
                var mass = ((Component) hit.transform).gameObject.GetComponent<ControllerModule>()
                    .SetDamage(new Color32(0, 255, 255, 255), hit.point);

                Debug.Log("P := " + mass.Count);

                // Each returned index is toggled: it is removed if already present and added
                // otherwise. With the set {3, 8}, a hit returning {8, 12} leaves {3, 12}.
                foreach (var i in mass)
                {
                    bool isOk = false;
                    for (int j = 0; j < mvPointDamage.Count; j++)
                    {
                        if (mvPointDamage[j] == i)
                        {
                            Debug.Log("remove i = " + i + " count := " + mvPointDamage.Count);
                            mvPointDamage.RemoveAt(j);
                            Debug.Log("count " + mvPointDamage.Count);
                            isOk = true;
                            break;
                        }
                    }

                    if (isOk == false)
                    {
                        mvPointDamage.Add(i);
                    }
                }
            }
        }
    }

    void InitMenu()
    {
        // Eleven rows, from 0% to 100% in steps of 10; a row's index is the health level stored in
        // DamageModel.mIndexDamage.
        list = new string[]
        {
            "Здоровье   0%",
            "Здоровье  10%",
            "Здоровье  20%",
            "Здоровье  30%",
            "Здоровье  40%",
            "Здоровье  50%",
            "Здоровье  60%",
            "Здоровье  70%",
            "Здоровье  80%",
            "Здоровье  90%",
            "Здоровье 100%"
        };

        // Create a texture. Texture size does not matter, since
        // GUIStyle is only used as container
        listStyle = new GUIStyle();
        listStyle.normal.textColor = Color.white;
        var texture = new Texture2D(2, 2);
        var color = new Color[4];
        for (var i = 0; i < color.Length; ++i)
        {
            color[i] = new Color(1f, 1f, 1f, 1f);
        }

        //white color
        texture.SetPixels(color);
        texture.Apply();
        listStyle.hover.background = texture;
        listStyle.onHover.background = texture;
        listStyle.padding.left = listStyle.padding.right = listStyle.padding.top = listStyle.padding.bottom = 4;
    }

    void OnGUI()
    {
        // Popup.List returns true on the mouse-up that closes the open list, after listEntry has
        // been updated from the grid.
        if (Popup.List(new Rect(10, 35, 200, 20), ref showList, ref listEntry, new GUIContent("Выбирирте вопреждение %"),
            list, listStyle))
        {
            picked = true;

            // The working set is emptied first, so it stays empty when FindForIndex finds no saved
            // level that applies.
            mvPointDamage.Clear();

            Debug.Log("Clear");


            FindForIndex(listEntry);
        }
        if (picked)
        {
            GUI.Label(new Rect(10, 10, 400, 20), "Вы выбрали " + list[listEntry]);
        }
        else
        {
            GUI.Label(new Rect(10, 10, 400, 20), "Выбирите количиство повреждение робота!");
        }

        if (GUI.Button(new Rect(Screen.width - 150, Screen.height - 50, 100, 25), "Show WIRE"))
        {
            Model.GetComponent<wireframe>().ShowWire();
        }

        if (GUI.Button(new Rect(10, Screen.height - 50, 150, 25), "SAVE DAMAGE"))
        {
            // Stores a copy of the working set under the chosen level. An existing entry with the
            // same level has its points replaced and the method returns; otherwise the new
            // DamageModel is appended.
            DamageModel damage = new DamageModel();

            damage.mIndexDamage = listEntry;
            damage.mvPointDamage = new List<int>();

            damage.mvPointDamage.AddRange(mvPointDamage);




            foreach (var damageModel in mvDamageModel)
            {
                if (damageModel.mIndexDamage == damage.mIndexDamage)
                {
                    damageModel.mvPointDamage.Clear();
                    damageModel.mvPointDamage.AddRange(mvPointDamage);

                    Debug.Log("mvPoint := " + mvPointDamage.Count);

                    Debug.Log("mvDamagePoint := " + mvDamageModel.Count + " point " + mvDamageModel[0].mvPointDamage.Count);

                    return;
                }
            }

            mvDamageModel.Add(damage);

            Debug.Log("mvDamagePoint := " + mvDamageModel.Count + " point " + mvDamageModel[0].mvPointDamage.Count);
        }

        if (GUI.Button(new Rect(10, Screen.height - 80, 150, 25), "Save To File"))
        {
            // The XML is assembled by hand: one XMLDamage element per saved level, with health set
            // to the level index and one Point element per index. It is written to a path relative
            // to the working directory and overwrites any earlier file for this module.
            string st = "<?xml version='1.0' encoding='UTF-8'?>";
            st += "\n<XMLDamages>\n\n";

            foreach (var damageModel in mvDamageModel)
            {
                st += "\t<XMLDamage health=\"" + damageModel.mIndexDamage + "\" >";

                foreach (var i in damageModel.mvPointDamage)
                {
                    st += "\n\t\t<Point Index=\"" + i + "\" />";
                }

                st += "\n\t</XMLDamage>";
            }

            st += "\n</XMLDamages>";

            Debug.Log(st);

            StreamWriter writer = new StreamWriter("Assets/Resources/Game/DamageToModel/"+NameModuleToExplosion+".xml");
            writer.WriteLine(st);

            writer.Close();
        }
    }

    /// <summary>
    /// Puts the saved level that applies to index onto the model. After sorting by level and
    /// clearing the model's marks, it scans from the highest level down and takes the first level
    /// not above index. With levels 0, 3 and 7 saved and index 5, level 3's points are copied into
    /// mvPointDamage. If no level qualifies, the set is left unchanged. Every point in the set is
    /// then painted.
    /// </summary>
    void FindForIndex(int index)
    {
        mvDamageModel.Sort((t1, t2) => t1.mIndexDamage.CompareTo(t2.mIndexDamage));

        Model.GetComponent<ControllerModule>().Clear();

        foreach (var damageModel in mvDamageModel)
        {
            Debug.Log("damageModel := " + damageModel.mIndexDamage);
        }

        for (int i = (mvDamageModel.Count - 1); i >= 0; i--)
        {
            if (mvDamageModel[i].mIndexDamage <= index)
            {
                mvPointDamage.Clear();
                mvPointDamage.AddRange(mvDamageModel[i].mvPointDamage);

                Debug.Log("mvPoint" + mvDamageModel[i].mvPointDamage.Count + " index " + i);

                break;
            }
        }

        Debug.Log("length point := " + mvPointDamage.Count);

        foreach (var i in mvPointDamage)
        {
            Model.GetComponent<ControllerModule>().SetDamageToPoint(new Color32(0, 255, 255, 255), i);
        }
    }


}
