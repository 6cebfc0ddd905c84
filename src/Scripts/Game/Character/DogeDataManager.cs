/*
 * Records character unlocks as PlayerPrefs keys made of the asset name plus "_Unlocked", where
 * only the key's presence counts. Random picks filter by that key and, optionally, by group.
 * Unlocking writes the key, seats the character in the first free party slot and raises events.
 * The area sent by AreaManager is kept so that passing a goal can unlock that area's reward.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class DogeDataManager : MonoBehaviour {
    //Delegate
    public delegate void OnUnlockCharEvent();
    public static OnUnlockCharEvent OnUnlockChar;

    public delegate void OnUnlockCharCatEvent();
    public static OnUnlockCharCatEvent OnUnlockCharCat;

    public delegate void OnUnlockCharDogeEvent();
    public static OnUnlockCharDogeEvent OnUnlockCharDoge;


    public enum LockType { All, LockedOnly, UnlockedOnly };

    public static DogeDataManager i;

	public DogeData[] dogeList;
    private DogeParty dogeParty;
    private AreaData area;

	/// <summary>
	/// The area must be announced through OnChangeArea before a goal pass, or area is still null
	/// when UnlockAreaCharacter runs.
	/// </summary>
	void Awake () {
		i = this;
        dogeParty = GameObject.Find("Game Scripts").GetComponent<DogeParty>();

        AreaManager.OnChangeArea += GetData;
        LandingGoalChecker.OnGoalPass += UnlockAreaCharacter;
	}

    private void GetData(AreaData newArea) {
        area = newArea;
    }

    /// <summary>
    /// Draws random indices up to 500 times. If the last draw still fails the lock or group filter,
    /// it scans the list from the start and returns the first match, or -1. Example: with
    /// LockedOnly and only index 4 locked, unlucky draws fall through to the scan, which returns 4.
    /// </summary>
    public int GetRandomDoge (LockType lockType = LockType.All, bool specificType = false, DogeData.CharaGroup charaGroup = DogeData.CharaGroup.Other) {
		//Get random doge
		int result = 0;
        int resetCount = 0;
        bool found = false;

        do
        {
            result = Random.Range(0, dogeList.Length);
            found = PlayerPrefs.HasKey(dogeList[result].name + "_Unlocked");
            resetCount++;

            // Because the group test is joined by OR, a draw that fits the lock filter ends the
            // loop even if its group is wrong; the check below catches that case.
            if (((lockType != LockType.LockedOnly || !found) && (lockType != LockType.UnlockedOnly || found)) ||
                (specificType && (!specificType || dogeList[result].charaGroup == charaGroup)))
                break;
        } while (resetCount < 500);

        if((!found && lockType == LockType.UnlockedOnly) ||
            (found && lockType == LockType.LockedOnly) ||
            (specificType && dogeList[result].charaGroup != charaGroup))
        {
            for(int i = 0; i < dogeList.Length; i++)
            {
                bool tempCheck = PlayerPrefs.HasKey(dogeList[i].name + "_Unlocked");

                // With LockType.All neither branch matches, so a group mismatch under All ends at
                // -1.
                if ((lockType == LockType.UnlockedOnly && tempCheck) ||
                    (lockType == LockType.LockedOnly && !tempCheck))
                {
                    if (!specificType || (specificType && dogeList[i].charaGroup == charaGroup))
                    {
                        found = true;
                        result = i;
                        return result;
                    }
                }
            }

            result = -1;
        }

		return result;
	}

	public DogeData GetRandomDogeData (LockType lockType = LockType.All) {
		return dogeList [GetRandomDoge(lockType)];
	}

    public void UnlockRandomDoge(bool specificType = false, DogeData.CharaGroup charaGroup = DogeData.CharaGroup.Other, bool specificUnlock = false, DogeData.UnlockType unlockType = DogeData.UnlockType.None)
    {
        int result;
        // unlockLeft is true when any locked entry matches both unlockType and the group. Only
        // specificUnlock reads it: when nothing is left, index 0 is chosen, as it is when
        // GetRandomDoge returns -1.
        bool unlockLeft = false;
        for (int i = 0; i < dogeList.Length; i++)
        {
            if (!PlayerPrefs.HasKey(dogeList[i].name + "_Unlocked") && dogeList[i].unlockType == unlockType && (!specificType || dogeList[i].charaGroup == charaGroup))
                unlockLeft = true;
        }

        // With specificUnlock set, this redraws until the chosen entry's unlockType equals the
        // requested one.
        do
        {
            result = GetRandomDoge(LockType.LockedOnly, specificType, charaGroup);

            if (result == -1 || (specificUnlock && !unlockLeft))
                result = 0;

        } while (specificUnlock && dogeList[result].unlockType != unlockType);

        UnlockDoge(result);
    }

    public void UnlockDogDoge()
    {
        UnlockRandomDoge(true, DogeData.CharaGroup.Dog, true, DogeData.UnlockType.None);

        if (OnUnlockCharDoge != null)
            OnUnlockCharDoge();
    }

    public void UnlockCatDoge()
    {
        UnlockRandomDoge(true, DogeData.CharaGroup.Cat, true, DogeData.UnlockType.None);

        if (OnUnlockCharCat != null)
            OnUnlockCharCat();
    }

	/// <summary>
	/// The stored value 0 is never read; every check uses HasKey.
	/// </summary>
	public void UnlockDoge(int index) {
		//Set doge index as unlocked
		PlayerPrefs.SetInt (dogeList[index].name + "_Unlocked", 0);


		//Attach index to PlayerPref for next party member. Will only attach if not total party size
		for (int i = 0; i < dogeParty.GetMaxMembers(); i++) {
			// The first missing slot key, from Party_0 up to the maximum member count, takes this
			// index with costume 0. If every slot exists, the character is unlocked but does not
			// join the party.
			if (!PlayerPrefs.HasKey ("Party_" + i)) {
				PlayerPrefs.SetInt ("Party_" + i, index);
                PlayerPrefs.SetInt("PartyCostume_" + i, 0);

                string dogeName = DogeDataManager.i.dogeList[PlayerPrefs.GetInt("Party_" + i, 0)].name;
                // GetName stores a name under this same key when none exists, so this write keeps
                // the name fixed.
                PlayerPrefs.SetString(dogeName + "_GivenName", DogeDataManager.i.dogeList[PlayerPrefs.GetInt("Party_" + i, 0)].GetName());
                break;
			}
		}

        if (OnUnlockChar != null)
            OnUnlockChar();        
	}

    private void UnlockAreaCharacter()
    {
        if(area.charaUnlockReward != null && !PlayerPrefs.HasKey(area.charaUnlockReward.name + "_Unlocked"))
        {
            UnlockDoge(GetDogeDataIndex(area.charaUnlockReward));           
        }
    }

    private int GetDogeDataIndex(DogeData data)
    {
        for(int i = 0; i < dogeList.Length; i++)
        {
            if (dogeList[i] == data)
                return i;
        }

        // An asset that is not in dogeList maps to index 0.
        return 0;
    }

    public int GetTotalDogeUnlocks(bool specificUnlock = false, DogeData.UnlockType unlockType = DogeData.UnlockType.None)
    {
        int retVal = 0;

        for (int i = 0; i < dogeList.Length; i++)
        {
            if (PlayerPrefs.HasKey(dogeList[i].name + "_Unlocked"))
            {
                if (!specificUnlock || (specificUnlock && unlockType == dogeList[i].unlockType))
                    retVal++;
            }
        }

        return retVal;
    }


    public int GetTotalDoge(bool specificUnlock = false, DogeData.UnlockType unlockType = DogeData.UnlockType.None)
    {
        int retVal = 0;

        for (int i = 0; i < dogeList.Length; i++)
        {
            if (!specificUnlock || (specificUnlock && unlockType == dogeList[i].unlockType))
                retVal++;
        }

        return retVal;
    }

}
