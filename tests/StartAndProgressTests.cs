/*
 * Checks that booting builds the roads and the main menu, and that the profile survives a trip
 * through PlayerPrefs: a save followed by a reset, a first load that creates the default profile,
 * and a load that reads the "PlayerDataB" copy when "PlayerData" is damaged.
 */
using UnityEngine;
using Xunit;

public class StartAndProgressTests : SceneTest
{
	[Fact]
	public void startBuildsTheWorldAndShowsTheMainMenu()
	{
		boot();
		Assert.True(Game.isMenuState());
		Assert.NotNull(Storage.Instance.getFixGameObject(eRoadObjectType.Coin));
		Assert.True(RoadGenerator.Instance.isAnyRoadsExist());
		Assert.NotEmpty(RoadGenerator.Instance.ActualRoad.getRoadObjects());
		string screen = GameScene.screen();
		foreach (string label in new[] { "[Play]", "[Snakes]", "[Gamble]", "[Settings]", "Coins" }) {
			Assert.Contains(label, screen);
		}
	}

	[Fact]
	public void progressIsSavedEncryptedAndReadBack()
	{
		boot();
		User.Instance.addCoin(42);
		User.Instance.addSnake(3);
		User.Instance.LastSelectedSnake = 3;
		User.Instance.saveData();
		string saved = PlayerPrefs.GetString("PlayerData");
		Assert.DoesNotContain("coin", saved);
		// The saved string is neither plain JSON containing "coin" nor just the zipped JSON.
		Assert.NotEqual(Zipper.ZipString(JsonUtility.ToJson(User.Instance.Data)), saved);

		User.Instance.reset();
		User.Instance.loadData();
		Assert.Equal(42, User.Instance.Coin);
		Assert.Equal(3, User.Instance.LastSelectedSnake);
	}

	[Fact]
	public void freshStartMakesTheDefaultProfile()
	{
		User.Instance.addCoin(5);
		User.Instance.loadData();
		// Loading replaces the unsaved coins with the default profile and writes it to
		// PlayerPrefs.
		Assert.Equal(0, User.Instance.Coin);
		Assert.Equal(1, User.Instance.LastSelectedSnake);
		Assert.True(User.Instance.hasSnake(1));
		Assert.NotEqual("", PlayerPrefs.GetString("PlayerData"));
	}

	[Fact]
	public void damagedMainSlotIsRecoveredFromTheBackup()
	{
		User.Instance.addCoin(17);
		User.Instance.saveData();
		PlayerPrefs.SetString("PlayerDataB", PlayerPrefs.GetString("PlayerData"));
		PlayerPrefs.SetString("PlayerData", "damaged");
		User.Instance.loadData();
		Assert.Equal(17, User.Instance.Coin);
	}
}
