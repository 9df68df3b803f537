/*
 * When clicked, shows or hides four HUD objects together. All four follow the inverse of RootHud's
 * current state, so they come back in step even if they were out of sync.
 */
using UnityEngine;

public class RemoveHUD : MonoBehaviour {

    public GameObject RootHud, LabelFps, MapId, ViewRadius;

    private bool state = false;

    void OnClick() {

        state = RootHud.activeSelf;

        NGUITools.SetActive(RootHud,!state);

        NGUITools.SetActive(LabelFps, !state);

        NGUITools.SetActive(MapId, !state);

        NGUITools.SetActive(ViewRadius, !state);
    }
}
