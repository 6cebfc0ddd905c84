/*
 * Plays the game's background music and sound effects in response to static events raised across
 * the game. Awake records the inspector volumes of the two AudioSources, applies the saved music
 * and sound toggles, and subscribes the handlers. Each handler maps one event to a clip name and
 * passes it to PlayBGM or PlaySFX, which look the clip up by case-insensitive name in the matching
 * array. Music runs on one source that is stopped and re-assigned for each theme change, while
 * effects are layered on the other source. A settings update event re-applies the toggles against
 * the cached volumes.
 */
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource sfxPlayer;
    public AudioSource bgmPlayer;

    public AudioClip[] sfxList;
    public AudioClip[] bgmList;

    /// <summary>
    /// Base volumes taken from the inspector settings of the two sources. Turning a channel back on
    /// restores these, so they must be read before UpdateSounds can overwrite the sources with 0.
    /// </summary>
    private float sfxVolume, bgmVolume;
    public static event Action OnGenericButtonSound;

    private void Awake()
    {
        sfxVolume = sfxPlayer.volume;
        bgmVolume = bgmPlayer.volume;

        UpdateSounds(); // Don't remove this! This is how we get the correct SFX and BGM values.


        // The handlers below ignore the event arguments, and several events share one handler. For
        // example, area selection, returning to the game and leaving play all restart the main
        // theme, and a revive plays both its own effect and the purchase effect.
        AreaShopUIManager.OnSelectArea += PlayMainBGM;

        GameStateManager.OnGameInGame += PlayInGameBGM;
        GameStateManager.OnGameInGame += TransitionWind;

        ToHigherLower.OnToHigherLower += PlayHigherLowerBGM;

        BackToGame.OnBackToGame += PlayMainBGM;

        GameStateManager.OnGameNotInGame += PlayMainBGM;
        GameStateManager.OnGameNotInGame += TransitionWind;

        SettingsUIManager.OnUpdateSettings += UpdateSounds;

        JumpInputs.OnStartCharge += Charge;
        JumpInputs.OnJump += Jump;

        SpinInputs.OnSpin += Spin;

        LandingJudger.OnLanding += Land;

        HigherLowerGameController.OnBetWin += HigherLowerWin;
        HigherLowerGameController.OnBetLose += HigherLowerLose;
        HigherLowerGameController.OnClaim += HigherLowerClaim;
        HigherLowerGameController.OnBetUpdate += HigherLowerFlip;

        DailyReward.OnClaimDailyReward += GetMoney;

        MissionUIManager.OnClaimBonus += GetMoney;
        MissionUIManager.OnCompleteMission += GetMoney;

        AreaShopUIManager.OnPurchaseArea += Purchase;
        SquadShopUIManager.OnRandomize += Randomize;

        RewardUIManager.OnBuy += Purchase;
        RewardUIManager.OnOpen += OpenLootBox;

        CashShopUIManager.OnPurchase += Purchase;

        PowerUpUIManager.OnPurchasePowerUp += Purchase;

        EnemyBopping.OnPlayerBopEnemy += EnemyBop;

        Trampoline.OnTrampolineHit += Boing;
        
        DogeParty.OnDogeHit += Hit;
        DogeParty.OnDogePartyLose += Lose;
        DogeParty.OnDogePartyRevive += Revive;

        DogeParty.OnDogePartyRevive += Purchase;

        LandingCheckpointChecker.OnCheckpointPass += Checkpoint;

        LandingGoalChecker.OnGoalPass += Goal;

        Collectible.OnGetCollectible += Collect;

        ShieldPowerup.OnShieldBreak += ShieldBreak;

        APICaller.OnAdForCoins += GetMoney;

        ChristmasHouse.OnGiftGiven += Collect;
    }

    private void Start()
    {
        PlayBGM("Main Theme");
    }

    private void UpdateSounds()
    {
        // A stored value of 1, or no stored value, means enabled. Any other value mutes that
        // source without stopping it, so music carries on at the cached volume when re-enabled.
        if (PlayerPrefs.GetInt("Music", 1) == 1)
        {
            bgmPlayer.volume = bgmVolume;
        }
        else
        {
            bgmPlayer.volume = 0f;
        }

        if (PlayerPrefs.GetInt("SFX", 1) == 1)
        {            
            sfxPlayer.volume = sfxVolume;
        }
        else
        {
            sfxPlayer.volume = 0f;
        }
    }

    private void PlayBGM(string bgmName)
    {
        // In an area named "christmas" (any casing), a theme is swapped for its "Christmas "
        // variant only if such a clip exists. For example, "Main Theme" becomes "Christmas Main
        // Theme"; otherwise the plain theme plays.
        if (AreaManager.i.GetArea().name.ToLower().Equals("christmas") && GetBGMClip("Christmas " + bgmName) != null)
        {
            bgmName = "Christmas " + bgmName;
        }

        // Stopping first means an unknown name leaves the music silent rather than continuing the
        // previous theme.
        bgmPlayer.Stop();

        bgmPlayer.clip = GetBGMClip(bgmName);

        if (bgmPlayer.clip != null)
        {
            bgmPlayer.Play();
        }
    }

    private void PlaySFX(string sfxName)
    {
        AudioClip sfxClip = GetSFXClip(sfxName);

        if (sfxClip != null)
        {
            // PlayOneShot lets effects overlap on the single source, and names with no matching
            // clip are skipped silently.
            sfxPlayer.PlayOneShot(sfxClip);
        }

    }

    private AudioClip GetBGMClip(string bgmName)
    {
        // Linear, case-insensitive search. The first clip whose name matches wins, and null
        // signals no match.
        for (int x = 0; x < bgmList.Length; x++)
        {
            if (bgmList[x].name.ToLower().Equals(bgmName.ToLower()))
            {
                return bgmList[x];
            }
        }

        return null;
    }

    private AudioClip GetSFXClip(string sfxName)
    {
        for (int x = 0; x < sfxList.Length; x++)
        {
            if (sfxList[x].name.ToLower().Equals(sfxName.ToLower()))
            {
                return sfxList[x];
            }
        }

        return null;
    }

    private void PlayMainBGM()
    {
        PlayBGM("Main Theme");
    }

    private void PlayHigherLowerBGM()
    {
        PlayBGM("Higher Lower Theme");
    }

    private void PlayInGameBGM()
    {
        PlayBGM("In Game Theme");
    }

    public void ButtonSound()
    {
        // Subscribers are notified even when no "Button" clip exists, since the event fires before
        // the clip lookup.
        if(OnGenericButtonSound != null)
        {
            OnGenericButtonSound();
        }
        PlaySFX("Button");
    }

    private void HigherLowerWin(int multiplier)
    {
        PlaySFX("Higher Lower Win");
    }

    private void HigherLowerLose()
    {
        PlaySFX("Higher Lower Lose");
    }

    private void HigherLowerClaim()
    {
        PlaySFX("Higher Lower Claim");
    }

    private void HigherLowerFlip()
    {
        PlaySFX("Higher Lower Flip");
    }

    private void Charge()
    {
        PlaySFX("Charge");
    }

    private void Jump(float multiplier)
    {
        PlaySFX("Jump");
    }

    private void ShieldBreak()
    {
        PlaySFX("Shield Break");
    }

    private void EnemyBop(int total)
    {
        PlaySFX("Enemy Bop");
    }

    private void Boing()
    {
        PlaySFX("Boing");
    }

    private void Hit(int a, bool b)
    {
        PlaySFX("Hit");
    }

    private void Collect(int a, int b)
    {
        PlaySFX("Collect");
    }

    private void Collect()
    {
        PlaySFX("Collect");
    }

    private void Checkpoint(int a, int b, int c)
    {
        PlaySFX("Checkpoint");
    }

    private void Revive()
    {
        PlaySFX("Revive");
    }

    private void Lose()
    {
        PlaySFX("Lose");
    }

    private void Goal()
    {
        PlaySFX("Goal");
    }

    private void Land(LandingJudger.LandingType landType)
    {
        // Only successful landings make a sound; other landing types are silent.
        if (landType == LandingJudger.LandingType.Success)
        {
            PlaySFX("Land");
        }
    }

    private void Spin(bool perfectSpin)
    {
        if (perfectSpin)
        {
            PlaySFX("Perfect Spin");
        }
        else
        {
            PlaySFX("Spin");
        }
    }

    private void Randomize()
    {
        PlaySFX("Randomize");
    }

    private void OpenLootBox()
    {
        PlaySFX("Open Loot Box");
    }

    private void TransitionWind()
    {
        PlaySFX("Transition Wind");
    }

    private void GetMoney()
    {
        PlaySFX("Get Money");
    }

    /// <summary>
    /// Adapter matching the purchase events' signature; the item and price are ignored.
    /// </summary>
    private void Purchase(string a, float b)
    {
        Purchase();
    }

    private void Purchase()
    {
        PlaySFX("Purchase");
    }
}
