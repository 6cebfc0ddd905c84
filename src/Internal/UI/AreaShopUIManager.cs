/*
 * Browses areaManager.areas by index and shows, for the current area, whether it is selected,
 * bought, unlocked for purchase or locked. State lives in PlayerPrefs: "Area" holds the selected
 * index. The keys "<name>_Bought", "<name>_Unlocked", "<name>_Completed" and "EndlessTerrain" are
 * tested only with HasKey, so the stored 0 means "present". Buy spends coins, logs a Facebook SDK
 * app event and raises OnPurchaseArea. Select stores the choice, clears checkpoint keys, applies
 * it through areaManager.SetArea and raises OnSelectArea.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AreaShopUIManager : MonoBehaviour
{
    public static OnPurchaseAreaEvent OnPurchaseArea;
    public delegate void OnPurchaseAreaEvent();

    public static OnSelectAreaEvent OnSelectArea;
    public delegate void OnSelectAreaEvent();

    int curArea;

    public AreaManager areaManager;

    [Header("UI Things")]
    public Button back;
    public Button next;

    [Space(10)]
    public TMP_Text areaName;
    public Image areaPreview;

    public TMP_Text areaPrice;
    public Image areaPriceIcon;

    public TMP_Text lockedText;

    [Space(10)]
    public Image lockedButton;

    public Button buyButton;
    public Button selectButton;
    public Image selectedButton;

    public Button selectEndlessButton;
    public Image selectedEndlessButton;
    public Image lockedEndlessButton;

    [Space(10)]
    public Button selectEventButton;
    public Image selectedEventButton;

    /// <summary>
    /// −1 means no event area; an index of 0 or more makes FirstPrepare force that area as bought,
    /// completed and selected.
    /// </summary>
    public int curEventArea = -1;


    void Awake()
    {
        // FirstPrepare also reruns whenever the first character is picked.
        GameStateManager.OnPickFirstChar += FirstPrepare;

        // Looked up at runtime from the "Game Scripts" object, replacing any inspector value.
        areaManager = GameObject.Find("Game Scripts").GetComponent<AreaManager>();

        FirstPrepare();
    }

    void OnDestroy()
    {
        GameStateManager.OnPickFirstChar -= FirstPrepare;
    }

    void FirstPrepare()
    {
        curArea = curEventArea >= 0 ? curEventArea : 0;
        if(curEventArea >= 0)
        {
            PlayerPrefs.SetInt(areaManager.areas[curArea].name + "_Bought", 0);
            PlayerPrefs.SetInt(areaManager.areas[curArea].name + "_Completed", 0);

            // An endlessEvent area starts in endless mode; any other event area has endless mode
            // removed.
            if(areaManager.areas[curArea].endlessEvent)
            {
                PlayerPrefs.SetInt("EndlessTerrain", 0);
            }
            else
            {
                PlayerPrefs.DeleteKey("EndlessTerrain");
            }
        }
        
        // An event area overwrites the saved selection; otherwise the saved one is kept, or 0 is
        // written when none exists.
        PlayerPrefs.SetInt("Area", curEventArea >= 0 ? curArea : PlayerPrefs.GetInt("Area", curArea));
        
        Prepare();
    }

    public void Prepare()
    {
        // Opens the page on the saved selection.
        curArea = PlayerPrefs.GetInt("Area", curEventArea >= 0 ? curEventArea : 0);
     
        UpdateUI();
    }

    public void Navigate(int step)
    {
        // UpdateUI disables next at the last index and back at 0, so button navigation stays
        // within the area list.
        curArea = Mathf.Clamp(curArea + step, 0, areaManager.GetAreaAmount());

        UpdateUI();
    }

    void UpdateUI()
    {
        AreaData areaData = areaManager.areas[curArea];

        if(curArea >= (areaManager.GetAreaAmount()-1))
        {
            next.interactable = false;
            next.image.color = new Color(1,1,1,0.5f);
        }
        else
        {
            next.interactable = true;
            next.image.color = new Color(1,1,1,1f);
        }

        if(curArea <= 0)
        {
            back.interactable = false;
            back.image.color = new Color(1,1,1,0.5f);
        }
        else
        {
            back.interactable = true;
            back.image.color = new Color(1,1,1,1f);
        }

        areaName.text = areaData.name;
        areaPreview.sprite = areaData.preview;
        areaPreview.color = new Color(1,1,1,1f);
        // "####0" prints the price as a whole number with at least one digit.
        areaPrice.text = areaData.price.ToString("####0");

        // Every optional element is hidden first; the branches below then enable only what the
        // area's state needs. Checks run in the order selected, bought, unlocked, locked.
        areaPrice.enabled = false;
        areaPriceIcon.enabled = false;

        lockedButton.gameObject.SetActive(false);
        lockedText.enabled = false;
        buyButton.gameObject.SetActive(false);
        selectButton.gameObject.SetActive(false);
        selectedButton.gameObject.SetActive(false);
        selectEndlessButton.gameObject.SetActive(false);
        selectedEndlessButton.gameObject.SetActive(false);
        lockedEndlessButton.gameObject.SetActive(false);
        selectedEventButton.gameObject.SetActive(false);
        selectEventButton.gameObject.SetActive(false);

        bool bought = PlayerPrefs.HasKey(areaData.name + "_Bought");
        bool unlocked = PlayerPrefs.HasKey(areaData.name + "_Unlocked");

        // For the selected area, an event area shows its selected marker. An uncompleted area
        // shows normal-selected with endless locked. A completed area offers endless unless
        // "EndlessTerrain" is set, in which case it offers normal mode instead.
        if(PlayerPrefs.GetInt("Area", 0) == curArea)
        {
            if(areaManager.areas[curArea].eventArea)
            {
                selectedEventButton.gameObject.SetActive(true);
            }
            else if(!PlayerPrefs.HasKey(areaData.name + "_Completed"))
            {
                selectedButton.gameObject.SetActive(true);
                lockedEndlessButton.gameObject.SetActive(true);
            }
            else if (!PlayerPrefs.HasKey("EndlessTerrain"))
            {
                selectEndlessButton.gameObject.SetActive(true);
                selectedButton.gameObject.SetActive(true);
            }
            else
            {
                selectedEndlessButton.gameObject.SetActive(true);
                selectButton.gameObject.SetActive(true);
                
            }

            areaManager.SetArea(curArea);
        }
        else if(bought)
        {
            if(areaManager.areas[curArea].eventArea)
            {
                selectEventButton.gameObject.SetActive(true);
            }
            else
            {
                selectButton.gameObject.SetActive(true);
                if(!PlayerPrefs.HasKey(areaData.name + "_Completed"))
                {
                    lockedEndlessButton.gameObject.SetActive(true);
                }
                else
                {
                    selectEndlessButton.gameObject.SetActive(true);
                }
            }
        }
        else if(unlocked)
        {
            // Buying is allowed only when saved Coins are at least the price; otherwise the button
            // is greyed out at half alpha.
            if (PlayerPrefs.GetInt("Coins",0) >= areaData.price)
            {
                buyButton.interactable = true;
                buyButton.image.color = new Color(1,1,1,1f);
            }
            else
            {
                buyButton.interactable = false;
                buyButton.image.color = new Color(1,1,1,0.5f);
            }

            buyButton.gameObject.SetActive(true);
            areaPriceIcon.enabled = true;
            areaPrice.enabled = true;
            areaPrice.text = areaData.price.ToString("####0");
            // Areas not yet owned are shown with a dimmed preview.
            areaPreview.color = new Color(0.65f, 0.65f, 0.65f, 0.65f);
        }
        else
        {
            lockedButton.gameObject.SetActive(true);
            lockedText.enabled = true;
            // The lock message names the previous area; at index 0 the clamp makes it name area 0
            // itself.
            lockedText.text = "Complete\n<size=+30>" + areaManager.areas[Mathf.Clamp(curArea-1, 0, areaManager.GetAreaAmount())].name + "</size>\nto unlock";
            areaPreview.color = new Color(0.65f, 0.65f, 0.65f, 0.65f);
        }
    }

    public void Buy()
    {
        //debug
        Debug.Log("Bought an area. nice. Area name is " + areaName.text);

        var parameters = new System.Collections.Generic.Dictionary<string, object>();
        parameters["fb_content_id"] = "Area Name: " + areaName.text;
        parameters["fb_description"] = "Player bought this area";
        parameters["fb_success"] = "1";

        string eventName = "fb_mobile_level_achieved";
        Facebook.Unity.FB.LogAppEvent(eventName, parameters: parameters);

        PlayerPrefs.SetInt(areaManager.areas[curArea].name + "_Bought", 0);  
        // The remaining coins are clamped to 0..99999.
        PlayerPrefs.SetInt("Coins",  Mathf.Clamp(PlayerPrefs.GetInt("Coins", 0) - areaManager.areas[curArea].price, 0, 99999));

        // Buttons switch to the same state UpdateUI gives a bought, uncompleted area.
        selectButton.gameObject.SetActive(true);
        lockedEndlessButton.gameObject.SetActive(true);
        buyButton.gameObject.SetActive(false);
        areaPrice.enabled = false;
        areaPriceIcon.enabled = false;
        areaPreview.color = new Color(1,1,1,1f);

        //additional
        if(OnPurchaseArea != null)
            OnPurchaseArea();
    }

    public void Select(bool isEndless)
    {
        if(areaManager.areas[curArea].eventArea)
        {
            // An event area is always marked bought and completed, and is always set to endless
            // mode, whatever isEndless says.
            PlayerPrefs.SetInt("Area", curArea);

            // "Area" was just set to curArea, so this indexes the same area.
            PlayerPrefs.SetInt(areaManager.areas[PlayerPrefs.GetInt("Area", curArea)].name + "_Bought", 0);
            PlayerPrefs.SetInt(areaManager.areas[PlayerPrefs.GetInt("Area", curArea)].name + "_Completed", 0);

            PlayerPrefs.SetInt("EndlessTerrain", 0);

            selectEventButton.gameObject.SetActive(false);
            selectedEventButton.gameObject.SetActive(true);
        }
        else
        {
            PlayerPrefs.SetInt("Area", curArea);
            if(isEndless)
            {
                PlayerPrefs.SetInt("EndlessTerrain", 0);
                
                selectEndlessButton.gameObject.SetActive(false);
                selectedEndlessButton.gameObject.SetActive(true);
                selectedButton.gameObject.SetActive(false);
                selectButton.gameObject.SetActive(true);
            }
            else
            {
                PlayerPrefs.DeleteKey("EndlessTerrain");
                
                selectedButton.gameObject.SetActive(true);
                selectButton.gameObject.SetActive(false);
                // Selecting normal mode offers endless again only when the endless lock is not
                // showing, which is the case for a completed area.
                if(!lockedEndlessButton.gameObject.activeInHierarchy)
                {
                    selectEndlessButton.gameObject.SetActive(true);
                    selectedEndlessButton.gameObject.SetActive(false);
                }
            }
        }

        // Any selection clears the saved checkpoint power-up state.
        PlayerPrefs.DeleteKey("PowerUp_Checkpoint");
        PlayerPrefs.DeleteKey("Checkpoint_CanPurchase");

        areaManager.SetArea(curArea);

        if(OnSelectArea != null)
            OnSelectArea();
    }
}
