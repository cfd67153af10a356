using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Job 25 with the evolving AI: AIPlayer3 bikes driven by EvolvingBikeBrain, and BikeEvolver's pool of brains.
public class AITests : InGame
{
	[Fact]
	public void AnAIThatDiesOnAWallRegistersItsBrainAndTheNextAIsBreedFromThePool()
	{
		// BikeEvolver keeps its pool for the life of the process: empty it, then five plain brains and the AI that dies
		// make the six that switch it from random weights to breeding.
		IList pool = (IList)typeof(BikeEvolver).GetField("pool", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		pool.Clear();
		float[] plain = Enumerable.Repeat(0.75f, 42).ToArray();
		for (int i = 0; i < 5; i++) BikeEvolver.Register(new EvolvingBikeBrain(plain), 0f);

		Taps("PlayButton", "ChallengeButton");
		Host.EvolvingAIChallengeMode.Replace();
		Tap("BikeRadio0");
		Engine.Run(1.5f);
		Taps("Arena1Button", "PowerupPlayButton");
		BikeScript[] rivals = Rivals;
		Assert.Single(rivals);
		Assert.All(rivals, b => Assert.NotNull(b.GetComponent<AIPlayer3>()));
		Assert.All(rivals, b => Assert.Null(b.GetComponent<AIPlayer>()));

		BikeScript ai = rivals[0];
		Quaternion heading = ai.transform.rotation;
		Assert.True(Engine.RunUntil(() => ai.transform.rotation != heading, 10f), "the AI never turned");
		Engine.Run(1f);
		Assert.True(ai.IsAlive());

		// Boxed in by finished bike walls (layer 8): one across its path, one close on either side.
		Wall(ai, new Vector3(0f, 0f, 3f), new Vector3(30f, 6f, 1f));
		Wall(ai, new Vector3(-1.5f, 0f, 1f), new Vector3(1f, 6f, 10f));
		Wall(ai, new Vector3(1.5f, 0f, 1f), new Vector3(1f, 6f, 10f));
		Assert.True(Engine.RunUntil(() => !ai.IsAlive(), 2f), "the AI got out");

		EvolvingBikeBrain brain = BrainOf(ai);
		Assert.Equal(6, pool.Count);
		Assert.Same(brain, Field(pool[0], "brain"));
		Assert.True((float)Field(pool[0], "fitness") > 1f);

		// The round is won; in the next one both AIs get weights bred from the pool.
		Assert.True(Engine.RunUntil(() => GameObject.Find("RoundWinMiddleButton") != null, 10f));
		Tap("RoundWinMiddleButton");
		BikeScript[] next = Rivals;
		Assert.Equal(2, next.Length);
		foreach (BikeScript bike in next)
		{
			IList<float> child = Weights(BrainOf(bike));
			IList<float> parent = Weights(brain);
			int inherited = 0;
			for (int i = 0; i < child.Count; i++)
			{
				if (child[i] == parent[i] || child[i] == plain[i]) inherited++;
				// A mutation moves a weight by at most 0.3.
				Assert.True(Mathf.Abs(child[i] - parent[i]) <= 0.3001f || Mathf.Abs(child[i] - plain[i]) <= 0.3001f);
			}
			Assert.True(inherited > child.Count / 2);
		}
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
