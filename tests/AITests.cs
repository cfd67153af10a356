using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Job 25 with the evolving AI: AIPlayer3 bikes driven by EvolvingBikeBrain, and BikeEvolver's pool of brains. The game
// gives them to the AI bikes of the online match, started as `dotnet run --project host -- online`.
public class AITests : Fresh
{
	[Fact]
	public void AnAIThatDiesOnAWallRegistersItsBrainAndTheNextMatchsAIsBreedFromThePool()
	{
		// BikeEvolver keeps its pool for the life of the process: empty it, then five plain brains and the AI that dies
		// make the six that switch it from random weights to breeding.
		IList pool = (IList)typeof(BikeEvolver).GetField("pool", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		pool.Clear();
		float[] plain = Enumerable.Repeat(0.75f, 42).ToArray();
		for (int i = 0; i < 5; i++) BikeEvolver.Register(new EvolvingBikeBrain(plain), 0f);

		Host.Game.Start(true);
		GameModerator match = OnlineTests.StartMatch();
		BikeScript[] ais = AIs();
		Assert.Equal(3, ais.Length);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(AIPlayer)));

		// The first AI to turn away from where it started.
		Quaternion[] headings = ais.Select(b => b.transform.rotation).ToArray();
		BikeScript ai = null;
		Assert.True(Engine.RunUntil(() => (ai = ais.Where((b, i) => b.IsAlive() && b.transform.rotation != headings[i]).FirstOrDefault()) != null, 10f),
			"no AI turned");

		// Boxed in by finished bike walls (layer 8): one across its path, one close on either side.
		Wall(ai, new Vector3(0f, 0f, 3f), new Vector3(30f, 6f, 1f));
		Wall(ai, new Vector3(-1.5f, 0f, 1f), new Vector3(1f, 6f, 10f));
		Wall(ai, new Vector3(1.5f, 0f, 1f), new Vector3(1f, 6f, 10f));
		Assert.True(Engine.RunUntil(() => !ai.IsAlive(), 2f), "the AI got out");

		EvolvingBikeBrain brain = BrainOf(ai);
		object entry = Assert.Single(pool.Cast<object>(), e => Field(e, "brain") == brain);
		Assert.True((float)Field(entry, "fitness") > 1f);

		// The match runs to a winner and restarts; the new AIs get weights bred from the pool.
		Assert.True(Engine.RunUntil(() => GameModerator.GetInstance() != null && GameModerator.GetInstance() != match
			&& GameModerator.GetInstance().bikesLeft.Count == 4, 125f));
		List<IList<float>> parents = pool.Cast<object>().Select(e => Weights((EvolvingBikeBrain)Field(e, "brain"))).ToList();
		foreach (BikeScript bike in AIs())
		{
			IList<float> child = Weights(BrainOf(bike));
			int inherited = 0;
			for (int i = 0; i < child.Count; i++)
			{
				if (parents.Any(p => child[i] == p[i])) inherited++;
				// A mutation moves a weight by at most 0.3.
				Assert.Contains(parents, p => Mathf.Abs(child[i] - p[i]) <= 0.3001f);
			}
			Assert.True(inherited > child.Count / 2);
		}
	}

	// ObstacleDetector: with one rival left, one distance; with a ghost's random ray missing, the front is still seen.
	// AIPlayer3: a repelling beacon close on one side turns the bike to the clear other side, one ahead turns it away.
	[Fact]
	public void TheDetectorSeesOnlyTheBikesLeftAndTheFrontAndRepellingBeaconsTurnTheAIAway()
	{
		Host.Game.Start(true);
		OnlineTests.StartMatch();
		BikeScript[] ais = AIs();
		BikeScript ai = ais[0];
		// Under way after the start.
		Assert.True(Engine.RunUntil(() => Time.timeScale == 1f, 10f));
		Engine.Run(1f);
		foreach (BikeScript other in ais.Skip(1)) other.transform.position = new Vector3(0f, 1f, Host.Arenas.Size / 2f + 1f);
		Assert.True(Engine.RunUntil(() => GameModerator.GetInstance().bikesLeft.Count == 2, 1f));
		ObstacleDetector od = ai.GetComponent<ObstacleDetector>();
		Engine.Step();
		Assert.Single(od.PlayerDistances(), d => d < float.MaxValue);

		AIPlayer3 brain = ai.GetComponent<AIPlayer3>();
		brain.enabled = false;
		ai.transform.position = new Vector3(60f, 1f, -60f);
		ai.transform.rotation = Quaternion.identity;
		Beacon(ai, new Vector3(-2.5f, 0f, 0f));
		Assert.Equal(EvolvingBikeBrain.AIOrders.MUST_TURN_RIGHT, brain.Mood(od));
		Beacon(ai, new Vector3(2.5f, 0f, 0f));
		Assert.Equal(EvolvingBikeBrain.AIOrders.MUST_TURN_LEFT, brain.Mood(od));
		Beacon(ai, new Vector3(0f, 0f, 8f));
		Assert.Equal(0f, ai.transform.eulerAngles.y);
		brain.enabled = true;
		Assert.True(Engine.RunUntil(() => ai.transform.eulerAngles.y != 0f, 0.5f));
		Assert.True(ai.IsAlive());

		brain.enabled = false;
		ai.transform.position = new Vector3(60f, 1f, -60f);
		ai.transform.rotation = Quaternion.identity;
		ai.powerups.acceptPowerUp(GameObjectFactory.instance.GetDataFor(PowerupType.Ghost));
		ai.powerups.triggerPowerUp(0);
		for (int i = 0; i < 10; i++)
		{
			Engine.Step();
			Assert.True(od.FrontObstacleDistance() > 0f);
		}
	}

	// A repelling beacon at that offset from the bike, the only one: the one placed before goes first.
	static void Beacon(BikeScript bike, Vector3 offset)
	{
		foreach (Beacon old in UnityEngine.Object.FindObjectsOfType(typeof(Beacon))) UnityEngine.Object.Destroy(old.gameObject);
		Engine.Step();
		GameObject go = new GameObject("Beacon");
		go.layer = 8;
		go.AddComponent<BoxCollider>().size = new Vector3(1f, 6f, 6f);
		Beacon beacon = go.AddComponent<Beacon>();
		beacon.attractsAI = false;
		beacon.repelsAI = true;
		go.transform.position = bike.transform.position + bike.transform.rotation * offset;
		Engine.Step();
	}

	static BikeScript[] AIs()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(AIPlayer3)).Cast<AIPlayer3>().Select(a => a.GetComponent<BikeScript>()).ToArray();
	}

	[Fact]
	public void ThePoolKeepsTheFittestBrainsOnceEachAndBreedsFromThem()
	{
		Assert.True(BikeEvolver.EvaluateFitness(20f, 0, 0) > BikeEvolver.EvaluateFitness(10f, 0, 0));
		Assert.True(BikeEvolver.EvaluateFitness(10f, 1, 0) > BikeEvolver.EvaluateFitness(10f, 0, 0));
		Assert.True(BikeEvolver.EvaluateFitness(10f, 0, 1) > BikeEvolver.EvaluateFitness(10f, 0, 0));

		// Far fitter than any AI of a round, whatever the pool held before: ten left-turners fill it.
		float top = BikeEvolver.EvaluateFitness(1e6f, 0, 0);
		for (int i = 0; i < 10; i++) BikeEvolver.Register(Turner(true), top + i);
		Assert.All(Children(20), c => Assert.Equal("left", c));
		// Ten less fit right-turners are not kept; ten fitter ones take every place.
		for (int i = 0; i < 10; i++) BikeEvolver.Register(Turner(false), top - 100f - i);
		Assert.All(Children(20), c => Assert.Equal("left", c));
		for (int i = 0; i < 10; i++) BikeEvolver.Register(Turner(false), top + 100f + i);
		Assert.All(Children(20), c => Assert.Equal("right", c));
		// A brain registered again (AIPlayer3 does it on every disable) keeps one place, with its latest fitness.
		EvolvingBikeBrain again = Turner(true);
		for (int i = 0; i < 10; i++) BikeEvolver.Register(again, top + 1000f + i);
		Assert.Contains(Children(20), c => c != "left");
	}

	static void Wall(BikeScript bike, Vector3 offset, Vector3 size)
	{
		GameObject wall = new GameObject("Wall");
		wall.tag = "Walls";
		wall.layer = 8;
		wall.AddComponent<BoxCollider>().size = size;
		wall.transform.rotation = bike.transform.rotation;
		wall.transform.position = bike.transform.position + bike.transform.rotation * offset;
	}

	static object Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	static EvolvingBikeBrain BrainOf(BikeScript bike) { return (EvolvingBikeBrain)Field(bike.GetComponent<AIPlayer3>(), "brain"); }

	static IList<float> Weights(EvolvingBikeBrain brain)
	{
		return (IList<float>)typeof(EvolvingBikeBrain).GetProperty("Weights", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(brain);
	}

	// Turns to one side whatever it sees: +1 on every input of that side's output, -1 on the other two.
	static EvolvingBikeBrain Turner(bool left)
	{
		float[] w = new float[42];
		for (int i = 0; i < 42; i++) w[i] = i < 14 ? (left ? 1f : -1f) : i < 28 ? (left ? -1f : 1f) : -1f;
		return new EvolvingBikeBrain(w);
	}

	// What new brains from the pool do with open ground all round: "left", "right" or "none".
	static List<string> Children(int count)
	{
		var turns = new List<string>();
		for (int n = 0; n < count; n++)
		{
			EvolvingBikeBrain brain = new EvolvingBikeBrain(BikeEvolver.NextBikeWeights);
			brain.Update(new EvolvingBikeBrain.BikeState
			{
				decisionTime = 1f,
				obstacleDistances = new[] { 50f, 50f, 50f, 50f, 50f, 50f },
				turnCounts = new int[2],
				influences = new float[3],
				bikeDistances = new float[0],
			});
			((Brain)brain).Think().MoveNext();
			turns.Add(brain.ShouldTurnLeft ? "left" : brain.ShouldTurnRight ? "right" : "none");
		}
		return turns;
	}
}
