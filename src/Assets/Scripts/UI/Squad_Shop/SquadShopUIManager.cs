/*
 * Drives the squad shop screen, where the player picks a party slot, scrolls through the character
 * list and the costume list for it, renames it, buys a random character or shuffles the whole
 * party. Party choices live in PlayerPrefs under "Party_<slot>" and "PartyCostume_<slot>". The
 * current slot, character and costume indexes are held in three fields that the navigation methods
 * clamp before reading or writing those keys. Every change first destroys the animated objects
 * spawned by the last redraw, then rebuilds the character strip, the party row, the costume strip
 * and the buttons in a fixed order. UpdateSelectDogeUI runs before UpdatePartyDogeUI because it
 * may rewrite the current slot's "Party_" key, which the party row then reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MEC;

public class SquadShopUIManager : MonoBehaviour
{
    /// <summary>
    /// Static and not an event, so any code may raise it. Buy raises it after its own redraw, and
    /// each instance's Awake adds BuyUpdate, so every shop instance redraws after a purchase.
    /// </summary>
    public delegate void OnPurchaseCharacterEvent();
    public static OnPurchaseCharacterEvent OnPurchaseCharacter;
    /// <summary>
    /// Raised at the start of Randomize, before any party key is rewritten.
    /// </summary>
    public delegate void OnRandomizeEvent();
    public static event OnRandomizeEvent OnRandomize;

    DogeParty dogeParty;
    DogeDataManager dogeDataManager;

    [Header("UI Things")]
    public Button back;
    public Button next;
    public Button costumeBack;
    public Button costumeNext;

    [Space(10)]
    public Image[] dogeCurCostume;
    /// <summary>
    /// Costume strip: slot i shows the costume at the current costume index plus (i -
    /// selectDogeCenterIndex).
    /// </summary>
    public Image[] dogeCostume;

    [Space(10)]
    public int buyPrice;
    public Button buyCharacterButton;
    public Button randomizeButton;

    [Space(10)]
    public Image partyDogeIcon;
    public TMP_Text partyDogeName;
    /// <summary>
    /// One image per party slot. Awake builds partyDogeButton from the same objects, so both arrays
    /// share slot indexes.
    /// </summary>
    public Image[] partyDoge;
    private Button[] partyDogeButton;

    [Space(10)]
    public TMP_Text selectDogeName;
    public Image[] selectDoge;

    /// <summary>
    /// -1 means nothing is chosen yet, so the PickPartyDoge(0) call after a reset always gets past
    /// its "same index" early return.
    /// </summary>
    private int curPartyDoge = -1;
    private int curSelectDoge = -1;
    private int curPartyDogeCostume = -1;

    public Camera cam;
    /// <summary>
    /// Middle slot of both scrolling strips. With value 2, strip slot 0 shows the entry two before
    /// the current one and slot 3 shows the next one.
    /// </summary>
    private int selectDogeCenterIndex = 2;

    /// <summary>
    /// One entry per icon slot, with nulls for empty slots, so within one redraw a list position
    /// matches the slot index the update loops use.
    /// </summary>
    private List<GameObject> partyDogeAnimated = new List<GameObject>();
    private List<GameObject> selectDogeAnimated = new List<GameObject>();

    /// <summary>
    /// InputPartyDogeName stores this field's text, not its string argument.
    /// </summary>
    public InputField nameInput;

    void Awake()
    {
        // Both managers are expected as components on one scene object named "Game Scripts".
        dogeParty = GameObject.Find("Game Scripts").GetComponent<DogeParty>();
        dogeDataManager = GameObject.Find("Game Scripts").GetComponent<DogeDataManager>();

        partyDogeButton = new Button[partyDoge.Length];
        for(int i = 0; i < partyDogeButton.Length; i++)
        {
            partyDogeButton[i] = partyDoge[i].GetComponent<Button>();
        }
        OnPurchaseCharacter += BuyUpdate;
        // Clears the spawned animated characters when the game-state start event fires.
        GameStateManager.OnStartStart += RemoveSpawnedDogeIcons;
    }

    private void RemoveSpawnedDogeIcons()
    {
        // Returns early so the loops below never run on a null list.
        if (partyDogeAnimated == null || selectDogeAnimated == null)
            return;

        for(int i = 0; i < partyDogeAnimated.Count; i++)
        {
            Destroy(partyDogeAnimated[i]);
        }
        for(int i = 0; i < selectDogeAnimated.Count; i++)
        {
            Destroy(selectDogeAnimated[i]);
        }
        partyDogeAnimated.Clear();
        selectDogeAnimated.Clear();
    }

    public void Prepare()
    {
        Timing.RunCoroutine(_Prepare());
    }

    /// <summary>
    /// Clears the old animated objects, waits one frame, resets the three indexes to -1, then opens
    /// slot 0.
    /// </summary>
    private IEnumerator<float> _Prepare()
    {
        RemoveSpawnedDogeIcons();
        yield return 0f;

        curPartyDoge = -1;
        curSelectDoge = -1;
        curPartyDogeCostume = -1;

        PickPartyDoge(0);
    }

    public void PickPartyDoge(int index)
    {
        // The upper bound is the smaller of (unlocked count - 1) and (max members - 1), never
        // below 0. With 3 unlocks and 4 members, index 5 becomes 2. With 0 unlocks, only slot 0
        // can be picked.
        int newIndx = Mathf.Clamp(index, 0, Mathf.Clamp(dogeDataManager.GetTotalDogeUnlocks() - 1, 0, dogeParty.GetMaxMembers() - 1));
        if (newIndx == curPartyDoge)
            return;

        curPartyDoge = newIndx;
        // Loads the slot's saved character and costume. Missing keys give 0.
        curSelectDoge = PlayerPrefs.GetInt("Party_" + curPartyDoge, 0);
        curPartyDogeCostume = PlayerPrefs.GetInt("PartyCostume_" + curPartyDoge, 0);

        RemoveSpawnedDogeIcons();
        UpdateSelectDogeUI();
        UpdatePartyDogeUI();
        UpdateActualDogeCostumeUI();
        UpdatePartyDogeCostumeUI();
        UpdateButtons();
    }

    public void NavigateSelectDoge(int step)
    {
        // Stops at either end of the character list instead of wrapping, and returns early when
        // the clamp leaves the index unchanged.
        int newIndx = Mathf.Clamp(curSelectDoge + step, 0, dogeDataManager.dogeList.Length - 1);
        if (newIndx == curSelectDoge)
            return;

        curSelectDoge = newIndx;

        RemoveSpawnedDogeIcons();
        UpdateSelectDogeUI();
        UpdatePartyDogeUI();
        UpdateActualDogeCostumeUI();
        UpdatePartyDogeCostumeUI();
        UpdateButtons();
    }

    public void NavigatePartyDogeCostume(int step)
    {
        // Same clamping as NavigateSelectDoge, over the costume list.
        int newIndx = Mathf.Clamp(curPartyDogeCostume + step, 0, CostumeDataManager.i.costumeList.Length - 1);
        if (newIndx == curPartyDogeCostume)
            return;

        curPartyDogeCostume = newIndx;

        RemoveSpawnedDogeIcons();
        UpdateSelectDogeUI();
        UpdatePartyDogeUI();
        UpdateActualDogeCostumeUI();
        UpdatePartyDogeCostumeUI();
        UpdateButtons();
    }

    public void InputPartyDogeName(string newName)
    {
        // Looks up the character saved in the slot, which can differ from the one being browsed
        // when that one is locked or already used by another slot. The typed name is stored under
        // "<name>_GivenName".
        var name = dogeDataManager.dogeList[PlayerPrefs.GetInt("Party_" + curPartyDoge, 0)].name;
        PlayerPrefs.SetString(name + "_GivenName", nameInput.text);

        RemoveSpawnedDogeIcons();
        UpdateSelectDogeUI();
        UpdatePartyDogeUI();
        UpdateActualDogeCostumeUI();
        UpdatePartyDogeCostumeUI();
        UpdateButtons();
    }

    private void UpdatePartyDogeUI()
    {
        // TMP rich-text size tags shrink the hint lines around the character name.
        partyDogeName.text = "<size=-25>Tap a character above to edit!</size>" + "\n" + dogeDataManager.dogeList[PlayerPrefs.GetInt("Party_" + curPartyDoge, 0)].GetName() + "\n" + "<size=-15>(Tap to change name)</size>";
        for (int i = 0; i < partyDoge.Length; i++)
        {
            // Slot 0 is always drawn. Other slots are drawn only once a "Party_" key exists for
            // them.
            if (i == 0 || PlayerPrefs.HasKey("Party_" + i))
            {
                partyDoge[i].sprite = dogeDataManager.dogeList[PlayerPrefs.GetInt("Party_" + i, 0)].sprite;
                // Spawns the character's animated prefab at the world point under the UI icon,
                // then pushes it to z = 50.
                GameObject anim = Instantiate(dogeDataManager.dogeList[PlayerPrefs.GetInt("Party_" + i, 0)].animatedSprite, cam.ScreenToWorldPoint(partyDoge[i].transform.position), Quaternion.identity);
                anim.transform.position = cam.ScreenToWorldPoint(partyDoge[i].transform.position);
                partyDogeAnimated.Add(anim);
                anim.transform.position = new Vector3(anim.transform.position.x, anim.transform.position.y, 50);

                if(curPartyDoge == i)
                {
                    // The browsed costume is saved for the slot only if it has no sprite or its
                    // "Costume Unlocked <sprite name>" key exists. Locked costumes can be
                    // previewed but are never stored.
                    if(CostumeDataManager.i.costumeList[curPartyDogeCostume].sprite == null || PlayerPrefs.HasKey("Costume Unlocked " + CostumeDataManager.i.costumeList[curPartyDogeCostume].sprite.name))
                    {
                        PlayerPrefs.SetInt("PartyCostume_" + curPartyDoge, curPartyDogeCostume);
                    }
                }

                // Depends on this fixed child path in the animated prefab. The displayer is given
                // the slot index so it can show that slot's costume.
                var costumeDisplayer = anim.transform.GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<DogeCostumeDisplayer>();
                costumeDisplayer.index = i;
                costumeDisplayer.ShowCostume();


                partyDogeButton[i].interactable = true;
                // The selected slot moves the marker icon to its x position and is drawn at 1.5
                // times the normal scale.
                if(curPartyDoge == i)
                {
                    var newPos = partyDogeIcon.transform.localPosition;
                    newPos = new Vector3(partyDoge[i].transform.localPosition.x, newPos.y, newPos.z);
                    partyDogeIcon.transform.localPosition = newPos;
                    partyDogeAnimated[i].transform.localScale = Vector3.one * 1.5f;
                }
                else
                {
                    partyDogeAnimated[i].transform.localScale = Vector3.one;
                }
            }
            else
            {
                // Placeholder that keeps the list aligned with the slot indexes.
                partyDogeAnimated.Add(null);
                partyDogeButton[i].interactable = false;
                partyDoge[i].sprite = null;
            }
        }
    }

    private void UpdatePartyDogeCostumeUI()
    {
        // At either end of the costume list, the matching arrow is disabled and drawn at half
        // alpha.
        if(curPartyDogeCostume >= CostumeDataManager.i.costumeList.Length - 1)
        {
            costumeNext.interactable = false;
            costumeNext.image.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            costumeNext.interactable = true;
            costumeNext.image.color = new Color(1, 1, 1, 1);
        }

        if(curPartyDogeCostume <= 0)
        {
            costumeBack.interactable = false;
            costumeBack.image.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            costumeBack.interactable = true;
            costumeBack.image.color = new Color(1, 1, 1, 1);
        }

        var originalAlpha = 1f;

        for (int i = 0; i < dogeCostume.Length; i++)
        {
            int index = curPartyDogeCostume;
            originalAlpha = 1;
            if (i != selectDogeCenterIndex)
            {
                // For example, with the current costume 1 and the center at 2, slots 0 and 1 map
                // to -1 and 0 and are hidden, slot 2 shows 1 and slot 3 shows 2.
                index = curPartyDogeCostume + (i - selectDogeCenterIndex);
                if(index > 0 && index < CostumeDataManager.i.costumeList.Length)
                {
                    // Locked costumes are shown faded to 0.2 alpha.
                    if (!PlayerPrefs.HasKey("Costume Unlocked " + CostumeDataManager.i.costumeList[index].sprite.name))
                    {
                        originalAlpha = 0.2f;
                    }
                }
            }
            else
            {
                if(index > 0)
                {
                    if (!PlayerPrefs.HasKey("Costume Unlocked " + CostumeDataManager.i.costumeList[index].sprite.name))
                    {
                        originalAlpha = 0.2f;
                    }
                    else if (i == selectDogeCenterIndex)
                    {
                        if(index > 0 && index < CostumeDataManager.i.costumeList.Length)
                        {
                            if (PlayerPrefs.HasKey("Costume Unlocked " + CostumeDataManager.i.costumeList[curPartyDogeCostume].sprite.name))
                            {
                                // Once the center costume is confirmed unlocked, it is saved for
                                // the current slot.
                                PlayerPrefs.SetInt("PartyCostume_" + curPartyDoge, index);
                            }
                        }
                    }
                }
            }

            // Index 0 is never drawn, so the first costume entry shows as an empty, fully
            // transparent slot.
            if (index <= 0 || index >= CostumeDataManager.i.costumeList.Length)
            {
                dogeCostume[i].sprite = null;
                dogeCostume[i].color = new Color(1, 1, 1, 0);
            }
            else
            {
                dogeCostume[i].sprite = CostumeDataManager.i.costumeList[index].sprite;
                dogeCostume[i].color = new Color(1, 1, 1, originalAlpha);
            }
        }
    }

    private void UpdateActualDogeCostumeUI()
    {
        for(int i = 0; i < partyDoge.Length; i++)
        {
            if ((i == 0 || PlayerPrefs.HasKey("PartyCostume_" + i)) == false)
                continue;
        }
    }

    private void UpdateSelectDogeUI()
    {
        //Update prev and next buttons
        if(curSelectDoge >= dogeDataManager.dogeList.Length - 1)
        {
            next.interactable = false;
            next.image.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            next.interactable = true;
            next.image.color = new Color(1, 1, 1, 1);
        }

        if (curSelectDoge <= 0)
        {
            back.interactable = false;
            back.image.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            back.interactable = true;
            back.image.color = new Color(1, 1, 1, 1);
        }

        //Update names
        if(PlayerPrefs.HasKey(dogeDataManager.dogeList[curSelectDoge].name + "_Unlocked"))
        {
            selectDogeName.text = dogeDataManager.dogeList[curSelectDoge].GetName();

            // Writes the browsed character into the current slot unless another existing slot
            // already holds it. If slot 1 holds character 4, browsing character 4 on slot 0 leaves
            // "Party_0" unchanged, so no character appears in two slots.
            bool forceSet = true;
            for (int i = 0; i < dogeParty.GetMaxMembers(); i++)
            {
                if (i == curPartyDoge)
                    continue;

                if (PlayerPrefs.HasKey("Party_" + i))
                {
                    if (PlayerPrefs.GetInt("Party_" + i, curSelectDoge) == curSelectDoge)
                    {
                        forceSet = false;
                        break;
                    }
                }
            }
            if (forceSet)
                PlayerPrefs.SetInt("Party_" + curPartyDoge, curSelectDoge);
        }
        else
        {
            // Locked characters show a hint for their unlock type, or "???" for any other type.
            selectDogeName.text = "???";
            if (dogeDataManager.dogeList[curSelectDoge].unlockType == DogeData.UnlockType.None)
            {
                selectDogeName.text = "<size=-20>Buy to unlock!</size>";
            }
            else if (dogeDataManager.dogeList[curSelectDoge].unlockType == DogeData.UnlockType.AreaComplete)
            {
                selectDogeName.text = "<size=-20>Complete areas to unlock!</size>";
            }
            else if (dogeDataManager.dogeList[curSelectDoge].unlockType == DogeData.UnlockType.Rate)
            {
                selectDogeName.text = "<size=-20>Rate game to unlock!</size>";
            }
        }

        var originalAlpha = 1f;

        //Update icons
        for (int i = 0; i < selectDoge.Length; i++)
        {
            int index = curSelectDoge;
            originalAlpha = 1;
            if (i != selectDogeCenterIndex)
            {
                // Same offset mapping as the costume strip, over the character list.
                index = curSelectDoge + (i - selectDogeCenterIndex);
                if(index >= 0 && index < dogeDataManager.dogeList.Length)
                {
                    if (!PlayerPrefs.HasKey(dogeDataManager.dogeList[index].name + "_Unlocked"))
                    {
                        originalAlpha = 0.2f;
                    }
                }
            }
            else
            {
                if (!PlayerPrefs.HasKey(dogeDataManager.dogeList[index].name + "_Unlocked"))
                {
                    originalAlpha = 0.2f;
                }
            }

            // Slots past either end of the list get no sprite and a null placeholder.
            if (index < 0 || index >= dogeDataManager.dogeList.Length)
            {
                selectDoge[i].sprite = null;
                selectDogeAnimated.Add(null);
            }
            else
            {
                selectDoge[i].sprite = dogeDataManager.dogeList[index].sprite;

                GameObject anim = Instantiate(dogeDataManager.dogeList[index].animatedSprite, cam.ScreenToWorldPoint(selectDoge[i].transform.position), Quaternion.identity);
                anim.transform.position = cam.ScreenToWorldPoint(selectDoge[i].transform.position);
                selectDogeAnimated.Add(anim);
                // Side slots are drawn at 0.65 scale and the center slot at full size.
                selectDogeAnimated[i].transform.localScale = Vector3.one * 0.65f;
                if(i == selectDogeCenterIndex)
                    selectDogeAnimated[i].transform.localScale = Vector3.one;
                anim.transform.position = new Vector3(anim.transform.position.x, anim.transform.position.y, 50);

            }
        }
    }

    private void UpdateButtons()
    {
        buyCharacterButton.interactable = true;
        // Randomize is enabled only with more than two unlocked characters.
        if (dogeDataManager.GetTotalDogeUnlocks() <= 2)
        {
            randomizeButton.interactable = false;
            randomizeButton.image.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            randomizeButton.interactable = true;
            randomizeButton.image.color = new Color(1, 1, 1, 1);
        }
    }

    public void Buy()
    {
        // When no "Coins" key exists, the default equals the price, so the stored balance becomes
        // 0 rather than negative. With price 100, this gives 100 - 100 = 0.
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", buyPrice) - buyPrice);
        dogeDataManager.UnlockRandomDoge(false, DogeData.CharaGroup.Other, true);
        RemoveSpawnedDogeIcons();
        UpdateSelectDogeUI();
        UpdatePartyDogeUI();
        UpdateActualDogeCostumeUI();
        UpdatePartyDogeCostumeUI();
        UpdateButtons();

        if (OnPurchaseCharacter != null)
            OnPurchaseCharacter();
    }

    private void BuyUpdate()
    {
        RemoveSpawnedDogeIcons();
        UpdateSelectDogeUI();
        UpdatePartyDogeUI();
        UpdateActualDogeCostumeUI();
        UpdatePartyDogeCostumeUI();
        UpdateButtons();
    }

    public void Randomize()
    {
        List<int> pickedDoges = new List<int>();

        if (OnRandomize != null)
            OnRandomize();

        // Fills slots in order and stops at the first slot without a "Party_" key, or once the
        // unlocked count is below the slot index. This keeps pickedDoges[i] lined up with slot i.
        for (int i = 0; i < dogeParty.GetMaxMembers(); i++)
        {
            if (!PlayerPrefs.HasKey("Party_" + i) || dogeDataManager.GetTotalDogeUnlocks() < i)
                break;

            int random = 0;
            // Draws unlocked characters until one not yet picked in this pass comes up, so no two
            // slots get the same character.
            do
            {
                random = dogeDataManager.GetRandomDoge(DogeDataManager.LockType.UnlockedOnly, false, DogeData.CharaGroup.Other);
            } while (pickedDoges.Count > 0 && pickedDoges.Contains(random));
            pickedDoges.Add(random);

            if(curPartyDoge == i)
                curSelectDoge = pickedDoges[i];
            PlayerPrefs.SetInt("Party_" + i, pickedDoges[i]);
            // Each filled slot also gets a random unlocked costume. When it is the slot being
            // edited, the current indexes are updated to match.
            PlayerPrefs.SetInt("PartyCostume_" + i, CostumeDataManager.i.GetRandomUnlockedCostume());
            if (i == curPartyDoge)
                curPartyDogeCostume = PlayerPrefs.GetInt("PartyCostume_" + i, 0);
        }

        RemoveSpawnedDogeIcons();
        UpdateSelectDogeUI();
        UpdatePartyDogeUI();
        UpdateActualDogeCostumeUI();
        UpdatePartyDogeCostumeUI();
        UpdateButtons();
    }
}
