/*
 * Shows a scrollable PvP rating table and fills it a few rows at a time. RatingMainController
 * calls Init first, then passes account lists in through ViewAccounts or ViewAllACcount. Both
 * reset the table and set IsInit, Index and MaxIndexCount, which UpdateAndMake uses to add one row
 * per call until the batch ends. Update calls UpdateAndMake every frame and, once a batch is done,
 * adds five more rows when the panel's spring target is at or above the panel's position. Find
 * scrolls to a player's row and highlights it, and the top button switches between the top list
 * and the list near the current player.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class PlayerRatingController : MonoBehaviour {
    public PrefabRatingController PrefabRatingController;

    public UITable UiTable;
    public UISprite baseSprite;
    public WBUIImageButton Button;
    public WBUIImageButton ButtonTop100;
    public UILabel ButtonTop100Label;
    public UIInput Input;
    public GameObject DraggablePanel;

    /// <summary>
    /// IsInit is true while a batch of rows is being built; Index is the next account to show and
    /// MaxIndexCount is the exclusive end of the current batch.
    /// </summary>
    public bool IsInit = false;
    public int Index = 0;
    public int MaxIndexCount = 0;

    private List<WarbotAccountPvPInfoDTO> mvTopPvEAccounts;
    private List<WarbotAccountPvPInfoDTO> mvFindPvEAccounts;
    private List<WarbotAccountPvPInfoDTO> mvViewAccounts;

    /// <summary>
    /// Row last chosen by Find, kept so the next Find can call ChangeColor(false) on it.
    /// </summary>
    private PrefabRatingController mLastPrefab;

    private Vector3 oldPosition;

    private RatingMainController main;
    /// <summary>
    /// True while the top list is the chosen view; the top button flips it.
    /// </summary>
    private bool IsTop100Player;

    /// <summary>
    /// Must run before the first Update, which reads mvViewAccounts.Count; it starts the view in
    /// near-player mode.
    /// </summary>
    public void Init(RatingMainController _main) {
        main = _main;
        mvViewAccounts = new List<WarbotAccountPvPInfoDTO>();
        IsInit = false;
        mLastPrefab = null;

        UIEventListener.Get(ButtonTop100.gameObject).onClick = OnTop100;

        Input.defaultText = Localization.Localize("colonist_name");

        SetWarbotButtonName(false);
    }

    private void OnTop100(GameObject go) {
        // The mode is flipped first, so the branch below requests the list for the new mode.
        SetWarbotButtonName(!IsTop100Player);

        if (IsTop100Player)
        {
            main.UpdateTopPvEAccounts();
        }
        else
        {
            main.GetNearAccount();
        }
    }

    public void SetWarbotButtonName(bool isTop)
    {
        IsTop100Player = isTop;
        ButtonTop100Label.text = isTop ? Localization.Localize("RATING_BUTTON_MAIN_RATING") : Localization.Localize("RATING_BUTTON_TOP");
    }

    /// <summary>
    /// Stores a separate copy, so later changes to the caller's list do not reach it.
    /// </summary>
    public void UpdateInformationTopPvEAccounts(List<WarbotAccountPvPInfoDTO> accountDtos) {
        mvTopPvEAccounts = new List<WarbotAccountPvPInfoDTO>();
        mvTopPvEAccounts.AddRange(accountDtos);
    }

    public void UpdateInformationFindPvEAccounts(List<WarbotAccountPvPInfoDTO> accountDtos) {
        mvFindPvEAccounts = new List<WarbotAccountPvPInfoDTO>();
        mvFindPvEAccounts.AddRange(accountDtos);
    }


    /// <summary>
    /// Builds the first batch at once: the loop calls UpdateAndMake until that method clears
    /// IsInit, so up to 20 rows exist when this returns and a following Find can reach them.
    /// ViewAccounts instead leaves the building to Update.
    /// </summary>
    public void ViewAllACcount(List<WarbotAccountPvPInfoDTO> accountDtos) {
        ViewAccounts(accountDtos);

        while (IsInit) {
            UpdateAndMake();
        }
    }

    public void ViewAccounts(List<WarbotAccountPvPInfoDTO> accountDtos) {
        // Removes the current rows before the new list is stored; the batch counters are then
        // reset so building starts at the first account.
        List<Transform> children = UiTable.children;
        foreach (Transform child in children)
        {
            Destroy(child.gameObject);
        }
        UiTable.repositionNow = true;
        UiTable.Reposition();

        mvViewAccounts = new List<WarbotAccountPvPInfoDTO>();
        mvViewAccounts.AddRange(accountDtos);
        IsInit = true;
        Index = 0;
        // The first batch is 20 rows; Update extends it by five at a time.
        MaxIndexCount = 20;
    }



    private void Start() {
    }

    public void Find(long idPlayer) {
        List<Transform> children = UiTable.children;
        PrefabRatingController Retarget = null;
        // This local Index hides the field of the same name; after the loop it holds the found
        // row's position in children.
        int Index = 0;
        for (Index = 0; Index < children.Count; Index++) {
            if (children[Index].GetComponent<PrefabRatingController>().IDPlayer == idPlayer)
            {
                Retarget = children[Index].GetComponent<PrefabRatingController>();
                break;
            }
        }

        if (Retarget == null) {
            Debug.Log("Finish Find : " + idPlayer);
            return;
        }

        // Scrolls so the found row sits at the panel's top: the panel moves up by the row's y, and
        // the clip range moves the opposite way so the visible area follows the content.
        Vector3 scorollPosition = DraggablePanel.transform.localPosition;
        Vector3 newPostion = new Vector3(scorollPosition.x, -Retarget.transform.localPosition.y, scorollPosition.z);
        // Near either end the target is clamped. Example with 20 rows: row 1 scrolls to row 3, and
        // row 18 (18 > 17) scrolls to row 17.
        if (Index < 3 && children.Count > 3) {
            newPostion = new Vector3(scorollPosition.x, -children[3].transform.localPosition.y, scorollPosition.z);
        } else if (children.Count > 10 && Index > children.Count-3) {
            newPostion = new Vector3(scorollPosition.x, -children[children.Count - 3].transform.localPosition.y, scorollPosition.z);
        }

        DraggablePanel.transform.localPosition = newPostion;
        Vector4 clippingPosition = DraggablePanel.GetComponent<UIPanel>().clipRange;
        DraggablePanel.GetComponent<UIPanel>().clipRange = new Vector4(clippingPosition.x, -newPostion.y, clippingPosition.z, clippingPosition.w);

        if (mLastPrefab != null) {
            mLastPrefab.ChangeColor(false);
        }

        mLastPrefab = Retarget;
        mLastPrefab.ChangeColor(true);

        Debug.Log("FIND");
    }

    private void Update() {
        UpdateAndMake();

        // Paging runs only when no batch is being built and accounts remain past MaxIndexCount.
        // Example with 30 accounts and 20 rows: Index becomes 20 and MaxIndexCount 25, so the next
        // five frames add rows 20 to 24.
        if (!IsInit && MaxIndexCount < mvViewAccounts.Count) {
            SpringPanel springPanel = DraggablePanel.GetComponent<SpringPanel>();
            // The SpringPanel is destroyed once it triggers a page, so each page needs a new one
            // on the panel; without one, no more rows are added.
            if (springPanel != null && springPanel.enabled) {
                if (springPanel.target.y <= DraggablePanel.transform.localPosition.y) {
                    Index = MaxIndexCount;
                    MaxIndexCount += 5;
                    IsInit = true;
                    Destroy(springPanel);
                }
            }
        }
    }

    /// <summary>
    /// Adds at most one row per call. When the batch end or the list end is reached, it clears
    /// IsInit and resets Index, which also ends the loop in ViewAllACcount.
    /// </summary>
    private void UpdateAndMake() {
        if (!IsInit) {
            return;
        }

        if (Index >= MaxIndexCount || Index >= mvViewAccounts.Count) {
            IsInit = false;
            Index = 0;
            return;
        }
        
        WarbotAccountPvPInfoDTO Account = mvViewAccounts[Index];
        Index++;

        long IndexNumber = Account.GlobalPvPRatingPosition;
        string AvatarID = Account.AvatarId;
        string NamePlayer = Account.NickName;
        long Rank = Account.PvpMMR;
        long Rating = Account.PvpRating;
        long WinMission = Account.PvpBattleWins;
        long LoseMission = Account.PvpBattleLosses;
        // Id is nullable, so .Value throws if an account arrives without one.
        long IDPlayer = Account.Id.Value;

        GameObject Preafrb = NGUITools.AddChild(UiTable.gameObject, PrefabRatingController.gameObject);
        // Rows are named by their one-based position, zero-padded to three digits and
        // right-aligned in five characters: the eighth account (Index 8 after the increment) gives
        // "  008".
        Preafrb.name = string.Format("{0,5:000}", Index);
        Preafrb.GetComponent<PrefabRatingController>().Init(IndexNumber, AvatarID, NamePlayer, Rank.ToString(), Rating.ToString(), WinMission.ToString(), LoseMission.ToString());
        Preafrb.GetComponent<PrefabRatingController>().IDPlayer = IDPlayer;
        Preafrb.GetComponent<PrefabRatingController>().Background.GetComponent<UIStretch>().widgetContainer = baseSprite;
        // The current player's row is highlighted as it is built.
        if (IDPlayer == PlayerContext.Account.Id)
        {
            Preafrb.GetComponent<PrefabRatingController>().ChangeColor(true);
        }

        // The table is laid out again after every added row.
        UiTable.repositionNow = true;
        UiTable.Reposition();
    }

}
