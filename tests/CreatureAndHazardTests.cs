/*
 * Xunit facts for creatures and hazards on the road. Each test sets the game up through SceneTest
 * helpers, then spawns, moves or finds road objects. It advances the game by steps, circles or
 * single Host frames and then checks what happened. Removal is checked by comparing the object
 * with null, which a destroyed UnityEngine.Object equals. Scores are read from the text that
 * GameScene.screen() returns, and stats, achievement steps and the game state come from the
 * managers' singletons.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CreatureAndHazardTests : SceneTest
{
	[Fact]
	public void frogsSpawnNearTheHeadAndHop()
	{
		play();
		removeFruits();
		MovingFruit frog = circleUntil<MovingFruit>(f => f.isFrog(), 40);
		Assert.NotNull(frog);
		Assert.True(Vector3.Distance(frog.transform.position, head.transform.position) < 8);
		Vector3 start = frog.transform.position;
		// Circles at most six times and stops early once the frog is gone or has left its spawn
		// point; the assert then needs it both alive and moved.
		for (int i = 0; i < 6 && frog != null && frog.transform.position == start; i++) {
			circle(1);
		}
		Assert.True(frog != null && frog.transform.position != start);
	}

	[Fact]
	public void aFrogEatenScoresAndCounts()
	{
		play();
		RoadObject frog = spawnAt(eRoadObjectType.FrogAsia, 0, 19);
		placeAhead(frog);
		// The test expects the spawned frog to report FrogGreen, although FrogAsia was asked for.
		Assert.Equal(eRoadObjectType.FrogGreen, frog.objectType);
		step();
		step();
		Assert.True(frog == null);
		Assert.Contains("Score: 2500", GameScene.screen());
		Assert.Equal(1, User.Instance.getStat((int)Constants.eUserStats.FroggEaten));
		Assert.Equal(1, GameServicesManager.Instance.achievementSteps["YOUR_ACHIEVEMENT_ID_FROG_1"]);
	}

	[Fact]
	public void aBoxedInFrogStaysOnItsCellUntilItsLifeEnds()
	{
		play();
		removeFruits();
		RoadPattern pattern = RoadGenerator.Instance.ActualRoad.RoadPattern;
		// Marks with 1 the cells one unit along +x and along +z from the cell the frog is spawned
		// on, (0.5, 0, 0.5).
		pattern.updateCell(new Vector3(1.5f, 0, 0.5f), 1);
		pattern.updateCell(new Vector3(0.5f, 0, 1.5f), 1);
		RoadObject frog = spawnAt(eRoadObjectType.FrogAsia, 0, 0);
		circle(6);
		Assert.Equal(new Vector3(0.5f, 0, 0.5f), frog.transform.position);
		circle(10);
		Assert.True(frog == null);
	}

	[Fact]
	public void theBodyTouchingAFrogDestroysItWithoutScore()
	{
		play();
		RoadObject frog = spawnAt(eRoadObjectType.FrogAsia, 0, 19);
		// Puts the frog on the snake's fourth piece, index 3, and runs one frame instead of a
		// step.
		frog.transform.position = gm.snake[3].transform.position;
		Host.Frame();
		Assert.True(frog == null);
		Assert.Contains("Score: 0", GameScene.screen());
	}

	[Fact]
	public void aButterflyEatenGivesAnExtraLifeAndAnotherExpires()
	{
		play();
		removeFruits();
		RoadObject far = spawnAt(eRoadObjectType.ButterFly, 0, 19);
		placeAhead(spawnAt(eRoadObjectType.ButterFly, 19, 19));
		step();
		step();
		Assert.Contains("Score: 5000", GameScene.screen());
		Assert.True(gm.isPowerupActive(ePowerup.ExtraLife));
		circle(30);
		Assert.True(far == null);
	}

	[Fact]
	public void hittingAFenceEndsTheRound()
	{
		play();
		placeAhead(find<Obstacle>(o => o.objectType == eRoadObjectType._3x1_fence));
		step();
		step();
		Assert.True(gm.isEndgame());
	}

	[Fact]
	public void theOwnBodyEndsTheRound()
	{
		play();
		removeFruits();
		turnIntoTheBody();
		Assert.True(gm.isEndgame());
	}

	[Fact]
	public void theSwitchOpensItsGateAndRemovesItsSpikeTrap()
	{
		start();
		Gate gate = find<Gate>(g => true);
		Obstacle trap = find<Obstacle>(o => o.isTrap());
		placeAhead(find<Switcher>(s => true));
		step();
		step();
		Assert.False(trap.gameObject.activeSelf);
		Assert.False(gate.GetComponent<BoxCollider>().enabled);
		GameScene.wait(2f);
		Assert.True(gate.state[0].transform.localPosition.y < -0.5f);
		placeAhead(gate);
		step();
		step();
		Assert.True(gm.isIngame());
	}

	[Fact]
	public void anEnemyCutsTheSnakeBehindTheHitPieceIntoFruit()
	{
		start();
		removeFruits();
		step();
		for (int i = 0; i < 6; i++) {
			gm.feedTheSnake(1);
			step();
		}
		removeFruits();
		Enemy enemy = find<Enemy>(e => true);
		// Disabled so that the enemy's own updates cannot move it off the seventh piece before the
		// frame runs.
		enemy.enabled = false;
		enemy.transform.position = gm.snake[6].transform.position;
		Host.Frame();
		Assert.True(enemy == null);
		Assert.Equal(7, gm.snake.Count);
		Fruit[] dropped = Object.FindObjectsOfType<Fruit>().Where(f => f.name.StartsWith("Fruit(Clone)")).ToArray();
		Assert.Equal(3, dropped.Length);
		placeAhead(dropped[0]);
		step();
		step();
		Assert.Equal(8, gm.snake.Count);
		Assert.DoesNotContain(Debug.Messages, m => m.StartsWith("Exception"));
	}

	[Fact]
	public void directControlTriggersTakeControlAwayAndGiveItBack()
	{
		start();
		GameScene.press(KeyCode.RightArrow);
		step();
		step();
		step();
		Assert.Equal(new Vector3(0, 0, 1), head.moveTarget - head.origiPos);
		step();
		GameScene.press(KeyCode.LeftArrow);
		step();
		Assert.Equal(new Vector3(-1, 0, 0), head.moveTarget - head.origiPos);
	}

	[Fact]
	public void aPathOntoTheDirectControlLaneFromTheSideStillEndsTheRound()
	{
		start();
		GameScene.press(KeyCode.RightArrow);
		// Four runs of 3, 3, 5 and 2 steps, each followed by a left press; then up to 30 more
		// steps until the round is no longer in game.
		foreach (int steps in new[] { 3, 3, 5, 2 }) {
			for (int i = 0; i < steps; i++) {
				step();
			}
			GameScene.press(KeyCode.LeftArrow);
		}
		for (int i = 0; i < 30 && gm.isIngame(); i++) {
			step();
		}
		Assert.True(gm.isEndgame());
	}
}
