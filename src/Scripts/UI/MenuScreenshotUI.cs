/*
 * Sets up a menu scene for a party screenshot. Prepare destroys previously posed characters,
 * applies the current area's background sprites, waits one frame, then spawns an animated
 * character at each ssDoge anchor whose slot is filled and shows the shot button. APICaller's
 * start and done events hide and then restore the button and back canvas around the capture. The
 * game-start event destroys the posed characters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MEC;

public class MenuScreenshotUI : MonoBehaviour
{
    public Button takeShotBtn;
    public Canvas backCanvas;
    public Image[] ssDoge;
    public TMP_Text[] ssDogeName;
    public Camera cam;

    public Image bgLeft;
    public Image bgRight;
    public Image bgLand;

    List<GameObject> posedDoges = new List<GameObject>();

    void Awake()
    {
        APICaller.OnStartMenuSS += Screenshot;
        APICaller.OnDoneMenuSS += ScreenshotDone;
        GameStateManager.OnStartStart += Done;
    }

    void OnDestroy()
    {
        APICaller.OnStartMenuSS -= Screenshot;
        APICaller.OnDoneMenuSS -= ScreenshotDone;
        GameStateManager.OnStartStart -= Done;
    }

    public void Prepare()
    {
        Timing.RunCoroutine(_Prepare());
    }

    IEnumerator<float> _Prepare()
    {
        for(int i = posedDoges.Count - 1; i >= 0; i--)
        {
            Destroy(posedDoges[i]);
        }
        posedDoges.Clear();

        AreaData curArea = AreaManager.i.GetArea();

        bgLeft.sprite = curArea.ss_bgLeft;
        bgRight.sprite = curArea.ss_bgRight;
        bgLand.sprite = curArea.ss_bgLand;
        yield return 0f;

        SpawnDoges();

        takeShotBtn.interactable = true;
        takeShotBtn.gameObject.SetActive(true);
    }

    void SpawnDoges()
    {
        GameObject doge;

        for(int i = 0; i < ssDoge.Length; i++)
        {
            // Slot 0 is always posed and falls back to dogeList index 0 when no Party_0 key
            // exists; other slots are posed only when their Party_ key is saved.
            if(i == 0 || PlayerPrefs.HasKey("Party_" + i))
            {
                doge = Instantiate(DogeDataManager.i.dogeList[PlayerPrefs.GetInt("Party_" + i, 0)].animatedSprite, cam.ScreenToWorldPoint(ssDoge[i].transform.position), Quaternion.identity);
                posedDoges.Add(doge);
                // Anchors are UI positions converted to world space through cam, then Z is forced
                // to 801 so every posed sprite sits at the same depth.
                doge.transform.position = cam.ScreenToWorldPoint(ssDoge[i].transform.position);
                doge.transform.position = new Vector3(doge.transform.position.x, doge.transform.position.y, 801);
                // Scale shrinks by 0.5 per slot: slot 0 is 2.5, slot 1 is 2.0, slot 2 is 1.5, and
                // a sixth slot would reach 0.
                doge.transform.localScale = Vector3.one * (2.5f - (i * 0.5f));
                doge.transform.rotation = ssDoge[i].transform.rotation;

                // Relies on the prefab's fixed child path to find the costume displayer, which is
                // given the slot index before ShowCostume.
                DogeCostumeDisplayer displayer = doge.transform.GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<DogeCostumeDisplayer>();
                displayer.index = i;
                displayer.ShowCostume();

                string dogeName = DogeDataManager.i.dogeList[PlayerPrefs.GetInt("Party_" + i, 0)].name;
                ssDogeName[i].text = PlayerPrefs.GetString(dogeName + "_GivenName", string.Empty);
            }
            else
            {
                // Empty slots clear their name label so a name from an earlier shot does not
                // remain.
                ssDogeName[i].text = string.Empty;
            }
        }
    }

    void Done()
    {
        for (int i = posedDoges.Count - 1; i >= 0; i--)
        {
            Destroy(posedDoges[i]);
        }
        posedDoges.Clear();
    }

    void Screenshot()
    {
        takeShotBtn.interactable = false;
        takeShotBtn.gameObject.SetActive(false);
        backCanvas.enabled = false;
    }

    void ScreenshotDone()
    {
        takeShotBtn.interactable = true;
        takeShotBtn.gameObject.SetActive(true);
        backCanvas.enabled = true;
    }
}
