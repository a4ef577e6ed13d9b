/*
 * Drives whole rounds of the snake game frame by frame through the SceneTest helpers, then checks
 * the screen text and game state. Most tests call play() to get past the start lane and step() to
 * move the head one cell at a time. placeAhead() puts a fruit, egg, coin or obstacle one cell past
 * the cell the head is entering, so two step() calls bring the head onto it. Timed effects such as
 * combos, powerups and slow motion are run out with circle(), which keeps turning the snake round
 * a small ring.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : SceneTest
{
	static int fruitCount()
	{
		// Coins and eggs are also found as Fruit components, so the count keeps only objects whose
		// type RoadObject.isFruit accepts.
		return Object.FindObjectsOfType<Fruit>().Count(f => RoadObject.isFruit(f.objectType));
	}

	[Fact]
	public void playStartsARoundWithAMovingSnakeAndFiveFruits()
	{
		start();
		Assert.Contains("Score: 0", GameScene.screen());
		Assert.Equal(4, gm.snake.Count);
		Assert.Equal(Gamelogic.ePlayerStartPos, head.transform.position);
		// five placed fruits and the arena's fruit spawner
		Assert.Equal(6, fruitCount());
		// Row comes from z and column from x; for a fruit at row 5, column 3, the cell at row 6,
		// column 2 is in range, but (5,13) and (15,3) are not both in range.
		Vector3 fruit = find<Fruit>(f => f.slotOnArena == 2).transform.position;
		int row = (int)fruit.z, col = (int)fruit.x;
		Assert.True(gm.isInFruitsRange(row + 1, col - 1));
		Assert.False(gm.isInFruitsRange(row, (col + 10) % 20) && gm.isInFruitsRange((row + 10) % 20, col));
		float camZ = Gamelogic.Instance.CameraPos.z;
		// Two steps take the head to z 11.5, and the camera must have moved forward with it.
		step();
		step();
		Assert.Equal(11.5f, head.transform.position.z, 3);
		Assert.True(Gamelogic.Instance.CameraPos.z > camZ);
	}

	[Theory]
	[InlineData(0, KeyCode.LeftArrow, -1, 0)]
	[InlineData(0, KeyCode.UpArrow, 0, 1)]
	[InlineData(1, KeyCode.LeftArrow, -1, 0)]
	public void arrowKeysTurnTheSnakeByTheControlMethod(int method, KeyCode key, int dx, int dz)
	{
		User.Instance.ControlMethod = method;
		play();
		GameScene.press(key);
		step();
		step();
		// moveTarget minus origiPos is the unit direction of the step the head has just begun.
		Vector3 dir = head.moveTarget - head.origiPos;
		Assert.Equal(new Vector3(dx, 0, dz), dir);
	}

	[Fact]
	public void fourDirectionsTurnUpFromASideways()
	{
		User.Instance.ControlMethod = 1;
		play();
		float x = head.origiPos.x;
		GameScene.press(KeyCode.LeftArrow);
		step();
		GameScene.press(KeyCode.UpArrow);
		step();
		Assert.Equal(new Vector3(0, 0, 1), head.moveTarget - head.origiPos);
		// The head took one step west before the up turn, so it now starts one column left of
		// where it was.
		Assert.Equal(x - 1, head.origiPos.x);
	}

	[Fact]
	public void eatingAFruitGrowsScoresAndRespawnsIt()
	{
		play();
		// The apple sits one cell ahead of the current target, so after the second step the snake
		// has eaten it: one more piece and 1000 points.
		placeAhead(find<Fruit>(f => RoadObject.isFruit(f.objectType)));
		step();
		step();
		Assert.Equal(5, gm.snake.Count);
		Assert.Contains("Score: 1000", GameScene.screen());
		Assert.Equal(1, User.Instance.getStat((int)Constants.eUserStats.FruitEaten));
		GameScene.wait(0.5f);
		// Half a second after it was eaten, the apple is back in the count.
		Assert.Equal(6, fruitCount());
	}

	[Fact]
	public void comboMultipliesScoreAndACoinKeepsIt()
	{
		play();
		for (int i = 0; i < 6; i++) {
			gm.addScore(eRoadObjectType.Fruit_Apple);
		}
		// Six apples in a row give 10000 because the combo raises each apple's worth.
		Assert.Contains("Score: 10000", GameScene.screen());
		gm.addScore(eRoadObjectType.Coin);
		gm.addScore(eRoadObjectType.Fruit_Apple);
		// One apple after the coin adds 5000, so the coin did not reset the combo.
		Assert.Contains("Score: 15000", GameScene.screen());
		gm.addScore(eRoadObjectType.ButterFly);
		Assert.Contains("Combo x10", GameScene.screen());
	}

	[Fact]
	public void comboDropsALevelWhenItsTimeRunsOut()
	{
		play();
		// Fruits are removed so the ring does not eat one and refresh the combo.
		removeFruits();
		for (int i = 0; i < 5; i++) {
			gm.addScore(eRoadObjectType.Fruit_Apple);
		}
		Assert.Contains("Combo x5", GameScene.screen());
		circle(10);
		Assert.DoesNotContain("Combo x", GameScene.screen());
	}

	[Fact]
	public void lengthMilestoneShowsItsTextAndSpeedsUp()
	{
		play();
		// Twenty-one extra pieces pass the first length milestone, which shows its text with its
		// bonus and lowers MoveBasicTimeStamp to 0.32.
		for (int i = 0; i < 21; i++) {
			gm.feedTheSnake(1);
		}
		Assert.Contains(Localization.Instance.getText(Constants.eLocStrings.SNAKE_LENGTH_1) + "  +50000", GameScene.screen());
		Assert.Equal(0.32f, gm.MoveBasicTimeStamp, 3);
	}

	[Fact]
	public void invincibilityEggMakesAGhostThatObstaclesDoNotStop()
	{
		play();
		placeAhead(find<Fruit>(f => f.objectType == eRoadObjectType.EggInvincible));
		step();
		step();
		Assert.True(gm.isPowerupActive(ePowerup.Invulnerablity));
		Assert.True(head.ghost);
		Assert.Contains("SNEK MODE", GameScene.screen());
		// The fence is put in the head's path; the round still running two steps later shows that
		// the ghost passed through it.
		placeAhead(find<Obstacle>(o => o.objectType == eRoadObjectType._3x1_fence));
		step();
		step();
		Assert.True(Gamelogic.isIngameState());
	}

	[Fact]
	public void invincibilityEndsAfterItsTime()
	{
		play();
		removeFruits();
		gm.activatePowerup(ePowerup.Invulnerablity);
		circle(10);
		Assert.False(gm.isPowerupActive(ePowerup.Invulnerablity));
		Assert.False(head.ghost);
		Assert.DoesNotContain("SNEK MODE", GameScene.screen());
	}

	[Fact]
	public void slowMotionEggComesFromTheSpawnerAndLastsItsTime()
	{
		play();
		removeFruits();
		// No egg is placed at the start, so the snake circles for up to 80 laps until the spawner
		// yields a timer egg.
		Fruit egg = circleUntil<Fruit>(f => f.objectType == eRoadObjectType.EggTimer, 80);
		Assert.NotNull(egg);
		placeAhead(egg);
		step();
		step();
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Contains("DRUNK MODE", GameScene.screen());
		circle(8);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Gamelogic.isIngameState());
	}

	// up the lane off the top edge, or (four directions) turned east off the right edge
	[Theory]
	[InlineData(0, KeyCode.UpArrow)]
	[InlineData(1, KeyCode.RightArrow)]
	public void extraLifeSteersBackInAtTheEdge(int method, KeyCode key)
	{
		User.Instance.ControlMethod = method;
		play();
		gm.activatePowerup(ePowerup.ExtraLife);
		GameScene.press(key);
		GameScene.wait(1f);
		Assert.True(gm.isPowerupActive(ePowerup.ExtraLife));
		Assert.Contains("EXTRA LIFE", GameScene.screen());
		// Runs frames until the head reaches 19.8 in z or x, at the edge the test steers toward.
		while (head.transform.position.z < 19.8f && head.transform.position.x < 19.8f && Gamelogic.isIngameState()) {
			Host.Frame();
		}
		for (int i = 0; i < 4; i++) {
			step();
		}
		Assert.True(Gamelogic.isIngameState());
		Assert.False(gm.isPowerupActive(ePowerup.ExtraLife));
		// The saved head is back inside the field, and the extra life was used up to save it.
		Assert.True(head.transform.position.z < 19.7f && head.transform.position.x < 19.7f);
	}

	[Fact]
	public void extraLifeSavesACrashIntoTheBody()
	{
		play();
		removeFruits();
		gm.activatePowerup(ePowerup.ExtraLife);
		turnIntoTheBody();
		Assert.True(Gamelogic.isIngameState());
		Assert.False(gm.isPowerupActive(ePowerup.ExtraLife));
		// Using up the extra life also turns on invincibility.
		Assert.True(gm.isPowerupActive(ePowerup.Invulnerablity));
	}

	[Fact]
	public void aCoinIsAddedSavedAndShownInTheMenu()
	{
		play();
		placeAhead(find<Fruit>(f => f.objectType == eRoadObjectType.Coin));
		step();
		step();
		Assert.Equal(1, User.Instance.Coin);
		User.Instance.loadData();
		// Reloading reads the coin back from the prefs file, so it was saved when it was picked
		// up.
		Assert.Equal(1, User.Instance.Coin);
		gm.exitToMenu((int)eGameState.MainMenu);
		GameScene.wait(3f);
		// Carriage returns are removed so the check does not depend on line endings.
		Assert.Contains("Coins\n1\n", GameScene.screen().Replace("\r", ""));
	}

	[Fact]
	public void leavingTheFieldEndsTheRoundWithResults()
	{
		play();
		placeAhead(find<Fruit>(f => RoadObject.isFruit(f.objectType)));
		// With no turn, the head eats the fruit and then runs off the field within six seconds,
		// which ends the round.
		GameScene.wait(6f);
		Assert.True(gm.isEndgame());
		string screen = GameScene.screen();
		Assert.Contains("Pickups: 1", screen);
		Assert.Contains("Score: 1000", screen);
		Assert.Contains("New hi score!", screen);
		Assert.Equal(1000, User.Instance.getHiScore(0));
		Assert.Equal(1, User.Instance.Coin);
		Assert.Equal(1000, GameServicesManager.Instance.scores[Constants.getLeadBoardsID(0)]);

		Assert.True(GameScene.click("Restart"));
		gm.restart();
		GameScene.wait(2f);
		Assert.True(Gamelogic.isIngameState());
		Assert.Equal(4, gm.snake.Count);
	}

	[Fact]
	public void resultsMenuButtonReturnsToTheMainMenu()
	{
		play();
		GameScene.wait(6f);
		Assert.True(GameScene.click("Menu"));
		GameScene.wait(3f);
		Assert.True(Game.isMenuState());
		Assert.Contains("[Play]", GameScene.screen());
	}

	[Fact]
	public void escapePausesAndResumeCountsDown()
	{
		play();
		GameScene.press(KeyCode.Escape);
		// While paused, the head stays where it is; Resume starts a countdown, and the snake moves
		// again only after it ends.
		Assert.True(gm.isPaused());
		Vector3 pos = head.transform.position;
		GameScene.wait(1f);
		Assert.Equal(pos, head.transform.position);
		Assert.True(GameScene.click("Resume"));
		Assert.Contains("3", GameScene.screen());
		GameScene.wait(3.1f);
		Assert.True(gm.isIngame());
		GameScene.wait(0.5f);
		Assert.NotEqual(pos, head.transform.position);
	}
}
