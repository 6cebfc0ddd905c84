// One test per start job (J1 Launch, J2 First character, J4 Start a run, J5 Charge and jump), through the host's scene.
using System.Linq;
using UnityEngine;
using Xunit;

public class StartJobTests : Play {
	[Fact]
	public void J1_LaunchOffersTheFirstCharacter_ThenTheMenuOnceOneIsPicked() {
		// With no saved pick, the launch shows the first-character screen and keeps the start menu
		// off.
		Load();
		Assert.True(GameStateManager.i.firstChar.enabled);
		Assert.False(GameStateManager.i.start.enabled);
		// The key counts as a pick even with value 0; reloading then opens the start menu instead.
		PlayerPrefs.SetInt("GotFirstChar", 0);
		Load();
		string shown = Do("show");
		Assert.True(GameStateManager.i.start.enabled);
		Assert.False(GameStateManager.i.firstChar.enabled);
		Assert.Equal("Spring Background", AreaManager.i.areaBackground.sprite.name);
		Assert.Contains("plays Main Theme", shown);
		Assert.Contains("Facebook: Init", shown);
	}

	[Fact]
	public void J2_FirstCharacterIsUnlockedIntoThePartyWithAName() {
		Load();
		FirstChar();
		// Party_0 holds the index of the first party member in dogeList; the -1 default would
		// throw there if no member had been added.
		DogeData doge = DogeDataManager.i.dogeList[PlayerPrefs.GetInt("Party_0", -1)];
		Assert.Equal(DogeData.CharaGroup.Dog, doge.charaGroup);
		Assert.Equal(DogeData.UnlockType.None, doge.unlockType);
		Assert.True(PlayerPrefs.HasKey(doge.name + "_Unlocked") && PlayerPrefs.HasKey(doge.name + "_GivenName"));
		// Picking the first character also unlocks and buys the Spring area.
		Assert.True(PlayerPrefs.HasKey("Spring_Unlocked") && PlayerPrefs.HasKey("Spring_Bought"));
		Assert.Equal(1, PlayerPrefs.GetInt("Total_FirstChar"));
		Assert.Equal(1, PlayerPrefs.GetInt("Total_UnlockCharDoge"));
		Assert.True(GameStateManager.i.start.enabled);
	}

	[Fact]
	public void J4_StartGameGeneratesTheTerrainAndPutsTheDressedDogeOnTheFirstStep() {
		Load(3);	// a walker on step 1
		FirstChar();
		string shown = Do("wait 1.5", "click Play", "wait 2", "show");
		SubIslandManager[] steps = Under<SubIslandManager>(scene.terrain.transform);
		Assert.True(steps.Length > 5);
		// The doge stands 0.41 above the origin of a step-0 sub-island, with a 0.01 tolerance.
		Assert.Contains(steps.Where(s => s.step == 0), s => Mathf.Abs(s.transform.position.y + 0.41f - scene.mainDoge.transform.position.y) < 0.01f);
		Assert.NotEmpty(Under<DogeCostumeDisplayer>(scene.mainDoge.transform));
		Assert.True(GameStateManager.i.ingame.enabled && !GameStateManager.i.start.enabled);
		Assert.Contains("plays In Game Theme", shown);
		Assert.Contains("Step Counter: \"0000\"", shown);
		Assert.Contains("Mini Tutorial Jump:", shown);
		Do("wait 6");	// waiting on the start spot, the walkers patrolling their own steps: no one is hit
		// A zero Run_BopByEnemy and no PartyDeath_0 key show that no enemy touched the doge while
		// it waited.
		Assert.Equal((0, false), (PlayerPrefs.GetInt("Run_BopByEnemy"), PlayerPrefs.HasKey("PartyDeath_0")));
	}

	[Fact]
	public void J5_ChargedJumpLandsOnAStepAndScores_ThenTheNextJumpIsAllowed() {
		Load(2);
		FirstChar();
		// The 2 s wait covers the delay before charging opens; the 0.5 s hold sets the jump
		// strength.
		Do("call GameStateManager StartGame", "wait 2", "press", "wait 0.5", "release", "wait 3");
		Assert.True(PlayerPrefs.GetInt("Score") > 0);
		Assert.Equal(1, PlayerPrefs.GetInt("Run_GoodLanding"));
		// The counter has left 0000, so the doge landed past the start step.
		Assert.DoesNotContain("Step Counter: \"0000\"", Do("show"));
		Do("press", "wait 0.5", "release", "wait 3");
		// Run_Jump is 2 only if the second press, made after the first landing, was accepted as a
		// jump.
		Assert.Equal(2, PlayerPrefs.GetInt("Run_Jump"));
	}
}
