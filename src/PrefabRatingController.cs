/*
 * Renders one rating table row from values already turned into strings. It chooses a rank icon
 * from the MMR and hides that icon for players with few battles. IDPlayer is set by the caller
 * after Init and is what the table searches by.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrefabRatingController : MonoBehaviour {
    public UILabel NumberPlayer;
    public PrefabAvatarController PrefabAvatarController;
    public UILabel NamePlayer;
    public UILabel Rating;

    public UILabel WinMission;
    public UILabel LoseMission;
    public UISprite SpriteRank;
    public UISprite Background;

    public long IDPlayer;

    public void Init(long numberPlayer, string AvatarID, string namePlayer, string rank, string rating, string winMission, string loseMission) {
        // Position 0 is shown as an empty label.
        NumberPlayer.text = numberPlayer == 0 ? string.Empty : numberPlayer.ToString();
        PrefabAvatarController.Init(AvatarID, global::PrefabAvatarController.enumAvatar.SMALL);
        NamePlayer.text = namePlayer;
        Rating.text = rating;
        WinMission.text = winMission;
        LoseMission.text = loseMission;
        // rank carries the MMR as text; Convert.ToInt32 throws on text that is not a number or
        // that exceeds the int range.
        SpriteRank.spriteName = GetIconRank(Convert.ToInt32(rank));
        SpriteRank.MakePixelPerfect();

        int WinSum = int.Parse(winMission);
        int LoseSum = int.Parse(loseMission);
        // The rank icon is hidden below ten total battles: 4 wins and 5 losses give 9, so it is
        // hidden.
        if (WinSum + LoseSum < 10) {
            SpriteRank.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the name at the index of the first range that contains mmr, with both ends
    /// inclusive: 1550 falls in the fourth range and gives "04_rank_mid-". A value in no range gets
    /// the default at the end.
    /// </summary>
    private string GetIconRank(int mmr) {
        string[] rangRank = { "01_rank_low-", "02_rank_low", "03_rank_low+", "04_rank_mid-", "05_rank_mid", "06_rank_mid+", "07_rank_high-", "08_rank_high", "09_rank_high+", "10_rank_pro", "11_rank_legend" };
        List<KeyValuePair<int, int>> ranksDistribution = new List<KeyValuePair<int, int>>();
        ranksDistribution.Add(new KeyValuePair<int, int>(0, 999));
        ranksDistribution.Add(new KeyValuePair<int, int>(1000, 1299));
        ranksDistribution.Add(new KeyValuePair<int, int>(1300, 1499));
        ranksDistribution.Add(new KeyValuePair<int, int>(1500, 1699));
        ranksDistribution.Add(new KeyValuePair<int, int>(1700, 1899));
        ranksDistribution.Add(new KeyValuePair<int, int>(1900, 2099));
        ranksDistribution.Add(new KeyValuePair<int, int>(2100, 2299));
        ranksDistribution.Add(new KeyValuePair<int, int>(2300, 2499));
        ranksDistribution.Add(new KeyValuePair<int, int>(2500, 2599));
        ranksDistribution.Add(new KeyValuePair<int, int>(2600, 2700));
        ranksDistribution.Add(new KeyValuePair<int, int>(2700, 9999));

        for (int i = 0; i < ranksDistribution.Count; i++) {
            if (ranksDistribution[i].Key <= mmr && mmr <= ranksDistribution[i].Value) {
                return rangRank.Length > i ? rangRank[i] : "11_rank_legend";
            }
        }

        return "08_rank_high";
    }

    /// <summary>
    /// Only a true argument changes the sprite.
    /// </summary>
    public void ChangeColor(bool color) {
        if (color) {
            Background.spriteName = (color ? "row_01" : "row_00");
        }
        
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
