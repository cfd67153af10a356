using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// A small genetic pool for the AIPlayer3 brains, kept in static memory for the life of the
/// process. The first RandomBrains brains get random weights; after that each new brain is a
/// crossover of two of the best registered brains, with a few of its weights mutated.
/// </summary>
public static class BikeEvolver
{
    private const int PoolSize = 10;            // best brains kept, sorted by fitness
    private const int RandomBrains = 6;         // random weights until this many brains are registered
    private const float MutationRate = 0.15f;   // chance of each weight being nudged
    private const float MutationStep = 0.3f;    // a nudge is uniform in [-step, step]; weights stay in [-1, 1]

    // Fitness: one point per second alive, plus these per successful decision and per kill.
    private const float DecisionScore = 2f;
    private const float KillScore = 30f;

    private class Entry
    {
        public EvolvingBikeBrain brain;
        public float fitness;
    }

    // Best first. Never holds the same brain twice.
    private static List<Entry> pool = new List<Entry>();

    /// <summary>
    /// A weight set for a new brain: random in [-1, 1] while fewer than RandomBrains brains are
    /// registered, else a uniform crossover of two rank-biased picks from the pool, mutated.
    /// </summary>
    public static float[] NextBikeWeights
    {
        get
        {
            float[] weights = new float[EvolvingBikeBrain.WeightCount];
            if (pool.Count < RandomBrains)
            {
                for (int i = 0; i < weights.Length; i++)
                {
                    weights[i] = Random.Range(-1f, 1f);
                }
                return weights;
            }

            IList<float> mother = PickParent();
            IList<float> father = PickParent();
            for (int i = 0; i < weights.Length; i++)
            {
                float weight = Random.value < 0.5f ? mother[i] : father[i];
                if (Random.value < MutationRate)
                {
                    weight += Random.Range(-MutationStep, MutationStep);
                }
                weights[i] = Mathf.Clamp(weight, -1f, 1f);
            }
            return weights;
        }
    }

    /// <summary>
    /// Grows with each of lifetime (seconds), successful decisions and kills.
    /// </summary>
    public static float EvaluateFitness(float lifetime, int numSuccessfulDecisions, int numKills)
    {
        return Mathf.Max(lifetime, 0f) + DecisionScore * Mathf.Max(numSuccessfulDecisions, 0) + KillScore * Mathf.Max(numKills, 0);
    }

    /// <summary>
    /// Records the brain with its fitness, replacing an earlier entry of the same brain (AIPlayer3
    /// registers again on every disable, with totals that keep adding up), and keeps only the best
    /// PoolSize. Among equal fitness the earlier entry ranks first.
    /// </summary>
    public static void Register(EvolvingBikeBrain brain, float fitness)
    {
        if (brain == null || float.IsNaN(fitness))
        {
            return;
        }

        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i].brain == brain)
            {
                pool.RemoveAt(i);
                break;
            }
        }

        int index = 0;
        while (index < pool.Count && pool[index].fitness >= fitness)
        {
            index++;
        }
        if (index >= PoolSize)
        {
            return;
        }

        Entry entry = new Entry();
        entry.brain = brain;
        entry.fitness = fitness;
        pool.Insert(index, entry);
        if (pool.Count > PoolSize)
        {
            pool.RemoveAt(pool.Count - 1);
        }
    }

    /// <summary>
    /// Picks from the pool with a bias to the best: the index is Count * u * v for two uniform
    /// draws, so the best entry is picked most often and the worst seldom.
    /// </summary>
    private static IList<float> PickParent()
    {
        int index = Mathf.Min((int)(pool.Count * Random.value * Random.value), pool.Count - 1);
        return pool[index].brain.Weights;
    }
}
