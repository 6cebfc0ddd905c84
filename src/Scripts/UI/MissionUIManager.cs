/*
 * Keeps one mission per MissionBox slot, each picked from StatisticsManager.i.missionData so that
 * no two slots share an entry. Each slot's choice is saved in PlayerPrefs under "Mission_<slot>",
 * and a temporary statistic is registered for it so its progress is tracked under the
 * "Mission_<slot>_" prefix. Initialize runs on Start and on every menu switch, and Prepare redraws
 * the panel. Claim and ClaimBonus add coins, store their flags and redraw. Setting newDay before
 * the next Initialize wipes every slot and rolls a new set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Anima2D;

public class MissionUIManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it points at the most recently awakened manager.
	/// </summary>
	public static MissionUIManager Instance;
	public delegate void OnCompleteMissionEvent();
	public static OnCompleteMissionEvent OnCompleteMission;
	public delegate void OnClaimBonusEvent();
	public static OnClaimBonusEvent OnClaimBonus;
	
	public int missionBonusAmount = 0;
	public TMP_Text missionBonusText;
	public Button missionBonusClaim;
	[Space(10)]
	public MissionBox[] missionList;

	/// <summary>
	/// Holds the missionData index for each slot and has the same length as missionList. Initialize
	/// allocates it again on every run.
	/// </summary>
	private int[] missionIndex;

	/// <summary>
	/// Read by the next Initialize and set back to false there, so one flag triggers exactly one
	/// reroll.
	/// </summary>
	public bool newDay = false;
	
	void Awake()
	{
		Instance = this;
		// Menu switches call Initialize without firstInit, so only slots whose saved mission is
		// missing or out of range get tracking set up again.
		GameStateManager.OnSwitchMenu += InitMissions;
	}
	
	// Use this for initialization
	void Start ()
	{
		// firstInit also registers tracking for slots restored from PlayerPrefs, not only for
		// freshly rolled ones.
		Initialize(true);
	}

	void InitMissions()
	{
		Initialize(false);
	}

	void Initialize(bool firstInit = false)
	{
		missionIndex = new int[missionList.Length];
		for (int index = 0; index < missionIndex.Length; index++)
		{
			bool needsInit = false;
			// A saved index is kept only if it is within missionData. With 10 entries, a saved 12
			// is dropped and a new mission is rolled.
			if (PlayerPrefs.HasKey("Mission_" + index) && PlayerPrefs.GetInt("Mission_" + index) <= StatisticsManager.i.missionData.Length - 1)
			{
				missionIndex[index] = PlayerPrefs.GetInt("Mission_" + index);
			}
			else
			{
				// Later slots still hold 0 from the fresh array at this point, so this roll also
				// rejects missionData index 0.
				missionIndex[index] = GetRandomMission(index);
				needsInit = true;
			}
			
			if (needsInit || firstInit)
			{
				SetupMissionTracking(index);
				if (needsInit)
					PlayerPrefs.SetInt("MissionNotif", 0);
			}
			
		}

		if (newDay)
		{
			// Clearing first keeps the done flags, bonus flag and temporary stats of the old set
			// from carrying over to the new one.
			ClearMissionData();
			for (int index = 0; index < missionIndex.Length; index++)
			{
				missionIndex[index] = GetRandomMission(index);
				SetupMissionTracking(index);
			}
			
			PlayerPrefs.SetInt("MissionNotif", 0);
			
			newDay = false;
		}
	}

	public void Prepare()
	{
		Initialize();
		UpdateUI();
		PlayerPrefs.DeleteKey("MissionNotif");
	}

	private void UpdateUI()
	{
		for (int index = 0; index < missionList.Length; index++)
		{
			// The slot's missionIndex selects its data. Text, progress and completion are all read
			// from that entry.
			StatisticCheckData missionData = StatisticsManager.i.missionData[missionIndex[index]];
			missionList[index].name.text = missionData.name;
			missionList[index].description.text = missionData.description;
			missionList[index].reward.text = missionData.reward.ToString("####0");
			// Claim sets this key. Only its presence counts; the stored value is never read.
			if (PlayerPrefs.HasKey("MissionDone_" + index))
			{
				missionList[index].done.SetActive(true);
				missionList[index].claim.gameObject.SetActive(false);
				missionList[index].progress.text = string.Empty;
			}
			else
			{
				missionList[index].done.SetActive(false);
				missionList[index].progress.text = missionData.GetProgressToString(true, "Mission_" + index + "_");
				// The progress check uses the slot prefix, so it reads the slot's tracked copy
				// rather than the global statistic.
				if (missionData.IsDone("Mission_" + index + "_"))
				{
					missionList[index].claim.interactable = true;
					missionList[index].claim.image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					missionList[index].claim.gameObject.SetActive(true);
				}
				else
				{
					missionList[index].claim.gameObject.SetActive(false);
				}
			}
		}
		
		// The bonus opens only when every slot has a done key and "MissionClaimBonus" is absent.
		// With an empty missionList the flag stays true.
		bool allMissionsDone = true;
		for (int index = 0; index < missionList.Length; index++)
		{
			if (!PlayerPrefs.HasKey("MissionDone_" + index))
			{
				allMissionsDone = false;
				break;
			}
		}
		missionBonusText.text = missionBonusAmount.ToString("####0");
		if (allMissionsDone && !PlayerPrefs.HasKey("MissionClaimBonus"))
		{
			missionBonusClaim.interactable = true;
			missionBonusClaim.image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		else
		{
			missionBonusClaim.interactable = false;
			missionBonusClaim.image.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
		}
	}

	/// <summary>
	/// This clears mission data and temporary stats
	/// </summary>
	private void ClearMissionData()
	{
		StatisticsManager.i.ClearTemporaryStatistics();
		PlayerPrefs.DeleteKey("MissionClaimBonus");
		for (int index = 0; index < missionIndex.Length; index++)
		{
			PlayerPrefs.DeleteKey("Mission_" + index);
			PlayerPrefs.DeleteKey("MissionDone_" + index);
		}
	}

	/// <summary>
	/// Marks the slot done and adds its reward, capped at 99999 (99950 coins plus a 100 reward
	/// gives 99999). It then deletes the slot's temporary statistic so tracking stops, and redraws.
	/// </summary>
	public void Claim(int index)
	{
		PlayerPrefs.SetInt("MissionDone_" + index, 0);
		PlayerPrefs.SetInt("Coins", Mathf.Clamp (PlayerPrefs.GetInt ("Coins", 0) + StatisticsManager.i.missionData[missionIndex[index]].reward, 0, 99999));
		StatisticsManager.i.DeleteTemporaryStatistic (StatisticsManager.i.missionData [missionIndex [index]].GetKey ("Mission_" + index + "_"));
		if (OnCompleteMission != null)
			OnCompleteMission ();
		
		UpdateUI();
	}

	public void ClaimBonus()
	{
		// The presence of this key stops a second bonus claim until ClearMissionData removes it.
		PlayerPrefs.SetInt("MissionClaimBonus", 0);
		PlayerPrefs.SetInt("Coins", Mathf.Clamp (PlayerPrefs.GetInt ("Coins", 0) + missionBonusAmount, 0, 99999));
		if (OnClaimBonus != null)
			OnClaimBonus ();
		
		UpdateUI();
	}

	/// <summary>
	/// Draws random indices until none matches another slot, then saves the result. The loop needs
	/// missionData to offer an index that no other slot holds, or it does not end.
	/// </summary>
	private int GetRandomMission(int index)
	{
		int newIndex = 0;
		bool goodShuffle = true;
		do
		{
			goodShuffle = true;
			newIndex = StatisticsManager.i.GetRandomMissionDataIndex();
			for (int i = 0; i < missionList.Length; i++)
			{
				if (i == index)
					continue;
				
				if (missionIndex[i] == newIndex)
				{
					goodShuffle = false;
					break;
				}
			}
			
		} while (!goodShuffle);
		
		PlayerPrefs.SetInt ("Mission_" + index, newIndex);
		return newIndex;
	}

	private void SetupMissionTracking(int index)
	{
		TemporaryStatistic temporaryStat = new TemporaryStatistic ();
		// The statistic copies from the mission's base key, built with an empty prefix, and saves
		// under the slot prefix, so each slot counts separately.
		temporaryStat.copyKey = StatisticsManager.i.missionData [missionIndex [index]].GetKey (string.Empty);
		temporaryStat.saveKey = "Mission_" + index + "_";
		StatisticsManager.i.AddTemporaryStatistic (temporaryStat);
	}
}
