/*
 * Xunit facts that drive the menus by clicking buttons by label and reading the screen text. They
 * check the user's saved data, the snake gambling rules of SnakeGambling and GameBalance, the
 * settings and the special offer. Most tests start with boot() or start() from SceneTest.
 * loadData() is called after a change to show that it was saved and read back. Paid purchases are
 * set up by turning on IAPManager's payForTests flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : SceneTest
{
	/// <summary>
	/// Fails the test if no button with that label was clicked, then waits two seconds of game time
	/// for the screen change.
	/// </summary>
	static void open(string button)
	{
		Assert.True(GameScene.click(button));
		GameScene.wait(2f);
	}

	[Fact]
	public void aSnakeOfAnotherThemeIsSelectedAndPlayedInItsWorld()
	{
		boot();
		User.Instance.addSnake((int)eSnakeType.Dragon);
		open("Snakes");
		Assert.Contains("Unique, owned", GameScene.screen());
		open("DRAGON");
		Assert.Equal((int)eSnakeType.Dragon, User.Instance.LastSelectedSnake);
		open("Play");
		GameScene.wait(1f);
		Assert.True(Gamelogic.isIngameState());
		Assert.Equal((int)eRoadTheme.Asia, RoadGenerator.Instance.levelTheme);
		Assert.StartsWith("Dragon_Head", head.name);
		Assert.Equal(eRoadObjectType.FrogAsia, spawnAt(eRoadObjectType.FrogAsia, 0, 19).objectType);
		Assert.Contains(Gamelogic.Instance.gameWorld.GetComponentsInChildren<Obstacle>(), o => o.theme == eRoadTheme.Asia);
		// Reloads the user from storage, so the assert shows that the selection was saved.
		User.Instance.loadData();
		Assert.Equal((int)eSnakeType.Dragon, User.Instance.LastSelectedSnake);
	}

	[Fact]
	public void backFromSnakesReturnsToTheMenu()
	{
		boot();
		open("Snakes");
		open("Back");
		GameScene.wait(1f);
		Assert.True(Game.isMenuState());
		Assert.Contains("[Play]", GameScene.screen());
	}

	[Fact]
	public void aLockedSnakeCannotBeBoughtUnpaid()
	{
		boot();
		open("Snakes");
		open("COBRA");
		open("Buy");
		Assert.Contains(Localization.Instance.getText(Constants.eLocStrings.PURCHASE_ERROR_MESSAGE), GameScene.screen());
		Assert.False(User.Instance.hasSnake((int)eSnakeType.Cobra));
	}

	[Fact]
	public void aPaidSnakePurchaseAddsTheSnake()
	{
		boot();
		IAPManager.Instance.payForTests = true;
		open("Snakes");
		open("COBRA");
		open("Buy");
		Assert.True(User.Instance.hasSnake((int)eSnakeType.Cobra));
		Assert.Contains("COBRA", GameScene.screen());
		User.Instance.loadData();
		Assert.True(User.Instance.hasSnake((int)eSnakeType.Cobra));
	}

	[Fact]
	public void aSpinPaysAndAddsANewSnakeOrIsRefused()
	{
		// Coins are added before boot. The first spin leaves 50 of the 150, so a spin costs 100,
		// and the second spin, with only 50, is refused and changes nothing.
		User.Instance.addCoin(150);
		boot();
		open("Gamble");
		open("Spin");
		Assert.Equal(50, User.Instance.Coin);
		Assert.Equal(2, User.Instance.getCollectedSnakes());
		Assert.Contains("New snake: " + GameBalance.getSnakeInfo(User.Instance.getSnakeByIdx(1)).name, GameScene.screen());
		open("Spin");
		Assert.Equal(50, User.Instance.Coin);
		Assert.Equal(2, User.Instance.getCollectedSnakes());
		Assert.Contains("Not enough coins", GameScene.screen());
		User.Instance.loadData();
		Assert.Equal(2, User.Instance.getCollectedSnakes());
	}

	[Fact]
	public void gamblingGivesFixedEarlyRoundsThenARepeat()
	{
		boot();
		List<eSnakeCategory> got = new List<eSnakeCategory>();
		// The first two rolls for a fresh user are expected to give new snakes, first a Common one
		// and then a Rare one.
		for (int i = 0; i < 2; i++) {
			SnakeGamblingReward r = SnakeGambling.gamblingSnake();
			Assert.True(r.wasNewSnake);
			User.Instance.addSnake((int)r.sType);
			got.Add(GameBalance.getSnakeInfo((int)r.sType).sCategory);
		}
		Assert.Equal(new[] { eSnakeCategory.Common, eSnakeCategory.Rare }, got);
		SnakeGamblingReward repeat = SnakeGambling.gamblingSnake();
		Assert.False(repeat.wasNewSnake);
		Assert.True(User.Instance.hasSnake((int)repeat.sType));
		// The roll that gives an already owned snake counts as one failed round.
		Assert.Equal(1, User.Instance.FailedRounds);
	}

	[Theory]
	[InlineData(3, eSnakeCategory.Common)]
	[InlineData(4, eSnakeCategory.Rare)]
	[InlineData(5, eSnakeCategory.Unique)]
	public void aLosingStreakOpensAHigherTier(int failed, eSnakeCategory category)
	{
		boot();
		foreach (SnakeInfo s in GameBalance.getSnakes()) {
			// Gives the user every snake whose category sorts below the expected one, so a new
			// snake cannot come from a lower tier.
			if (s.sCategory < category) User.Instance.addSnake((int)s.sType);
		}
		// Round 20 is past the fixed early rounds that the previous test checks.
		User.Instance.GamblingRound = 20;
		User.Instance.FailedRounds = failed;
		SnakeGamblingReward r = SnakeGambling.gamblingSnake();
		Assert.True(r.wasNewSnake);
		Assert.Equal(category, GameBalance.getSnakeInfo((int)r.sType).sCategory);
		Assert.Equal(0, User.Instance.FailedRounds);
	}

	[Fact]
	public void aUniqueWonFromTheRollClosesTheUniqueChanceAgain()
	{
		boot();
		User.Instance.GamblingRound = 20;
		SnakeGamblingReward r;
		do {
			// The streak is cleared before each roll so that the losing-streak path does not pick
			// the tier; the loop stops at a Unique snake or at round 1000.
			User.Instance.FailedRounds = 0;
			r = SnakeGambling.gamblingSnake();
		} while (GameBalance.getSnakeInfo((int)r.sType).sCategory != eSnakeCategory.Unique && User.Instance.GamblingRound < 1000);
		Assert.True(r.wasNewSnake);
		// Expects the round of the win to be recorded: a win at round 37 leaves GamblingRound at
		// 38 and LastUniqueSnakeRewarded at 37.
		Assert.Equal(User.Instance.GamblingRound - 1, User.Instance.LastUniqueSnakeRewarded);
	}

	[Fact]
	public void chancesAndRewardsFollowTheCollection()
	{
		List<int> owned = new List<int> { 1 };
		// When only snake 1 is owned, the second chance is 5 at round 5 with the flag true, and 0
		// at round 4 or with the flag false.
		Assert.Equal(new[] { 20, 0 }, GameBalance.getSnakeGamblingChances(owned, 4, true));
		Assert.Equal(new[] { 20, 5 }, GameBalance.getSnakeGamblingChances(owned, 5, true));
		Assert.Equal(new[] { 20, 0 }, GameBalance.getSnakeGamblingChances(owned, 5, false));
		foreach (SnakeInfo s in GameBalance.getSnakes()) {
			if (s.sCategory != eSnakeCategory.Common) owned.Add((int)s.sType);
		}
		// With all non-Common snakes owned, both chances are 0 and no Rare reward is left.
		Assert.Equal(new[] { 0, 0 }, GameBalance.getSnakeGamblingChances(owned, 9, true));
		Assert.Equal(eSnakeType.Invalid, GameBalance.getNextSnakeReward(owned, eSnakeCategory.Rare));
		Assert.Equal(eSnakeCategory.Common, GameBalance.getSnakeInfo((int)GameBalance.getNextSnakeReward(owned, eSnakeCategory.Common)).sCategory);
	}

	[Fact]
	public void gamblingAfterARoundThenTheMenuBringsBackTheThemeLights()
	{
		start();
		GameScene.wait(6f);
		open("Gamble");
		// Gambling keeps scenes 0 and 4 loaded; going back to the menu leaves scenes 0 and 2.
		Assert.Equal(new[] { 0, 4 }, loadedScenes());
		open("Back");
		Assert.True(Game.isMenuState());
		Assert.Equal(new[] { 0, 2 }, loadedScenes());
	}

	static int[] loadedScenes()
	{
		// SceneManager's loaded set is internal, so it is read by reflection and sorted for
		// comparison.
		object loaded = typeof(SceneManager).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		return ((HashSet<int>)loaded).OrderBy(i => i).ToArray();
	}

	[Fact]
	public void settingsChangeTheGameAndAreSaved()
	{
		boot();
		AudioSource music = SoundManager.Instance.PlayMenuMusic(SoundManager.eSoundClip2D.fx_Music_1);
		Assert.True(music.isPlaying);
		open("Settings");
		// Each settings button is clicked once, with no wait between the clicks.
		foreach (string b in new[] { "Control", "Sound", "Music", "Graphics", "Battery" }) {
			Assert.True(GameScene.click(b));
		}
		Assert.False(music.isPlaying);
		Assert.Null(SoundManager.Instance.Play2DWithAudio(SoundManager.eSoundClip2D.fx_CoinPickup, 1));
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(User.Instance.GraphicsQuality, QualitySettings.GetQualityLevel());
		open("Back");
		Assert.True(Game.isMenuState());
		User.Instance.loadData();
		Assert.Equal(1, User.Instance.ControlMethod);
		Assert.False(User.Instance.SoundEnabled);
		Assert.False(User.Instance.MusicEnabled);
		Assert.Equal((int)Constants.eGraphicsQuality.Low, User.Instance.GraphicsQuality);
		Assert.True(User.Instance.BatterySaveMode);
	}

	[Fact]
	public void theSpecialOfferUnpaidClosesAndPaidMakesThePremiumUser()
	{
		boot();
		open("Special offer");
		open("OK");
		Assert.DoesNotContain("[Cancel]", GameScene.screen());
		Assert.False(User.Instance.PremiumUser);
		// Without payment, OK leaves the premium flag off and the coins at 0.
		Assert.Equal(0, User.Instance.Coin);

		IAPManager.Instance.payForTests = true;
		open("Special offer");
		open("OK");
		Assert.True(User.Instance.PremiumUser);
		Assert.Equal(300, User.Instance.Coin);
		Assert.Equal(User.Instance.GamblingRound, User.Instance.NextFixedRewardRound);
		Assert.DoesNotContain("[Special offer]", GameScene.screen());
		// A second activation is expected not to add the 300 coins again.
		Game.Instance.specialOfferActivated();
		Assert.Equal(300, User.Instance.Coin);
	}
}
