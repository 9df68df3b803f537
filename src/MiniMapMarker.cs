/*
 * Moves the small minimap's marker to the currently selected warbot each physics step. The world x
 * and z are mapped to minimap x and y by dividing by the map size and scaling by the minimap's
 * scale.
 */
using UnityEngine;

public class MiniMapMarker : MonoBehaviour {
   public Transform Target;
   public Transform MiniMap;

    private Transform _trans;

   void Start () 
   {
       _trans = transform;
   }

   void FixedUpdate () 
   {
       // If no warbot is selected, the marker keeps its last position and Target is left
       // unchanged.
       WarbotControl warbot = CreateScene.Instance.CharactersManager.GetWarbot(CreateScene.Instance.WarbotSelected);
       if (warbot != null)
       {
           Target = warbot.transform;
           _trans.localPosition = new Vector3((Target.localPosition.x / GlobalSizeMap.SizeCoordX )*MiniMap.localScale.x, (Target.localPosition.z / GlobalSizeMap.SizeCoordY) * MiniMap.localScale.y);
       }
   }
}
