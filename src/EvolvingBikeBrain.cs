using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// The brain of an AIPlayer3 bike: one linear layer with a tanh on each of its three outputs
/// (turn left, turn right, jump), over the bike state the AI feeds it each frame. The weights
/// come from BikeEvolver and never change during the brain's life.
/// A fixed reflex (not evolved) is added to the two turn outputs: a wall close in front pushes
/// a turn toward the more open side, and a side that is too close holds back a turn into it.
/// AIPlayer3 forces turns only for beacons, powerups and lava, so without the reflex an
/// untrained brain would drive straight into ordinary walls.
/// </summary>
public class EvolvingBikeBrain : Brain
{
    public enum AIOrders
    {
        PASSIVE,            // no forced order: the brain decides
        GO_TO_LEFT_PU,      // forced left turn (powerup/attracting beacon on the left, or lava escape)
        GO_TO_RIGHT_PU,     // forced right turn (powerup/attracting beacon on the right, or lava escape)
        MUST_TURN_LEFT,     // forced left turn away from a repelling beacon on the right
        MUST_TURN_RIGHT,    // forced right turn away from a repelling beacon on the left
        JUST_HAVE_FUN,      // powerup ahead, or lava with room in front: keep going
        MUST_TURN_AWAY,     // repelling beacon ahead, or lava with no way out
        TAKE_ME_TO_THAT     // attracting beacon ahead
    }

    /// <summary>
    /// What AIPlayer3 fills in every frame. It keeps one instance and mutates it in place.
    /// </summary>
    public class BikeState
    {
        public float decisionTime;          // seconds since the last turn (starts random in [-5, 5])
        public float[] obstacleDistances;   // front, left, right, forward-left, forward-right, front arena bounds
        public int[] turnCounts;            // left, right
        public float[] influences;          // influence map cost front, left, right
        public float[] bikeDistances;       // distances to up to three other bikes
        public bool canJump;
        public AIOrders orders;
    }

    // Weight layout (fixed: changing it changes what every stored weight set means):
    // WeightCount = NumOutputs * NumInputs = 3 * 14 = 42 floats, weights[o * NumInputs + i] being
    // the weight of input i for output o; outputs o: 0 = turn left, 1 = turn right, 2 = jump.
    // Inputs i, in this order (the first six follow the slot order in AIPlayer3.Update):
    //   0-5  obstacleDistances[0..5] (front, left, right, forward-left, forward-right, front arena
    //        bounds) as distance / DistanceCap in [0, 1]; a ray that saw nothing (a missed ray
    //        reads 0, or Infinity / MaxValue / NaN) or anything beyond the cap reads 1
    //   6    turn balance (turnCounts[0] - turnCounts[1]) / (turnCounts[0] + turnCounts[1] + 1)
    //   7-9  influences[0..2] (front, left, right) squashed as x / (1 + |x|)
    //   10   nearest bike: the smallest bikeDistances slot / DistanceCap in [0, 1], 1 if none
    //        (unmeasured slots read 0 and unfilled ones MaxValue: both count as none)
    //   11   canJump: 1 or 0
    //   12   decisionTime / SuccessTime clamped to [-1, 1]
    //   13   bias: always 1
    internal const int NumInputs = 14;
    internal const int NumOutputs = 3;
    internal const int WeightCount = NumOutputs * NumInputs;

    private const float DistanceCap = 100f;     // about two seconds of travel at full speed
    private const float SuccessTime = 5f;       // AIPlayer3's timeBeforeSuccessful
    private const float TurnThreshold = 0.5f;   // a turn output must pass this and beat the other side
    private const float JumpThreshold = 0.5f;   // the jump output must pass this, and canJump be set
    private const float ReflexDistance = 12f;   // the front reflex grows from 0 here to full at distance 0
    private const float ReflexGain = 3f;        // full reflex: +3 to each side when both are equally open, up to +6 to the open one
    private const float SideClearance = 4.5f;   // about the old AI's side margin (1.33 bike lengths + 2)
    private const float VetoGain = 6f;          // a side at distance 0 gets -6 on its turn output

    private readonly float[] weights;
    private readonly IList<float> readOnlyWeights;

    // Latest state, as copied by Update.
    private readonly float[] inputs = new float[NumInputs];
    private bool hasState;
    private bool canJump;
    private float frontDistance;
    private float leftClearance;
    private float rightClearance;

    // Bumped by each Think() and StopThinking(); a loop runs only while it holds the latest value.
    private int thinkGeneration;

    private bool turnLeft;
    private bool turnRight;
    private bool jump;

    public EvolvingBikeBrain(float[] weights)
    {
        if (weights == null || weights.Length != WeightCount)
        {
            throw new System.ArgumentException("EvolvingBikeBrain needs " + WeightCount + " weights", "weights");
        }
        this.weights = (float[])weights.Clone();
        this.readOnlyWeights = System.Array.AsReadOnly(this.weights);
    }

    /// <summary>
    /// The weights, in the layout above, for BikeEvolver.
    /// </summary>
    internal IList<float> Weights
    {
        get { return readOnlyWeights; }
    }

    public bool ShouldTurnLeft
    {
        get { return turnLeft; }
    }

    public bool ShouldTurnRight
    {
        get { return turnRight; }
    }

    public bool ShouldJump
    {
        get { return jump; }
    }

    /// <summary>
    /// Copies the state into the brain's inputs. The state object itself is not kept, since
    /// AIPlayer3 goes on mutating it in frames where it does not call Update.
    /// </summary>
    public void Update(BikeState state)
    {
        if (state == null)
        {
            return;
        }

        for (int i = 0; i < 6; i++)
        {
            inputs[i] = Capped(Slot(state.obstacleDistances, i)) / DistanceCap;
        }

        int lefts = state.turnCounts != null && state.turnCounts.Length > 0 ? state.turnCounts[0] : 0;
        int rights = state.turnCounts != null && state.turnCounts.Length > 1 ? state.turnCounts[1] : 0;
        inputs[6] = (lefts - rights) / (float)(lefts + rights + 1);

        for (int i = 0; i < 3; i++)
        {
            float influence = Slot(state.influences, i);
            inputs[7 + i] = float.IsNaN(influence) ? 0f : (float.IsInfinity(influence) ? Mathf.Sign(influence) : influence / (1f + Mathf.Abs(influence)));
        }

        float nearest = DistanceCap;
        if (state.bikeDistances != null)
        {
            for (int i = 0; i < state.bikeDistances.Length; i++)
            {
                nearest = Mathf.Min(nearest, Capped(state.bikeDistances[i]));
            }
        }
        inputs[10] = nearest / DistanceCap;

        inputs[11] = state.canJump ? 1f : 0f;
        inputs[12] = Mathf.Clamp(state.decisionTime / SuccessTime, -1f, 1f);
        inputs[13] = 1f;

        canJump = state.canJump;
        frontDistance = Capped(Slot(state.obstacleDistances, 0));
        leftClearance = Mathf.Min(Capped(Slot(state.obstacleDistances, 1)), Capped(Slot(state.obstacleDistances, 3)));
        rightClearance = Mathf.Min(Capped(Slot(state.obstacleDistances, 2)), Capped(Slot(state.obstacleDistances, 4)));
        hasState = true;
    }

    IEnumerator Brain.Think()
    {
        int generation = ++thinkGeneration;
        while (generation == thinkGeneration)
        {
            Decide();
            yield return null;
        }
    }

    void Brain.StopThinking()
    {
        ++thinkGeneration;
        turnLeft = false;
        turnRight = false;
        jump = false;
    }

    /// <summary>
    /// Turns the latest inputs into the three output flags.
    /// </summary>
    private void Decide()
    {
        if (!hasState)
        {
            turnLeft = false;
            turnRight = false;
            jump = false;
            return;
        }

        float urgency = Mathf.Clamp01((ReflexDistance - frontDistance) / ReflexDistance);
        float leftShare = leftClearance / (leftClearance + rightClearance);
        float leftVeto = Mathf.Clamp01((SideClearance - leftClearance) / SideClearance);
        float rightVeto = Mathf.Clamp01((SideClearance - rightClearance) / SideClearance);

        float left = Tanh(WeightedSum(0) + ReflexGain * urgency * 2f * leftShare - VetoGain * leftVeto);
        float right = Tanh(WeightedSum(1) + ReflexGain * urgency * 2f * (1f - leftShare) - VetoGain * rightVeto);
        float up = Tanh(WeightedSum(2));

        turnLeft = left > TurnThreshold && left > right;
        turnRight = right > TurnThreshold && right > left;
        jump = canJump && up > JumpThreshold;
    }

    private float WeightedSum(int output)
    {
        float sum = 0f;
        int offset = output * NumInputs;
        for (int i = 0; i < NumInputs; i++)
        {
            sum += weights[offset + i] * inputs[i];
        }
        return sum;
    }

    private static float Tanh(float x)
    {
        return (float)System.Math.Tanh(x);
    }

    private static float Slot(float[] values, int index)
    {
        return values != null && index < values.Length ? values[index] : 0f;
    }

    /// <summary>
    /// A distance in (0, DistanceCap]. Nothing seen (a missed ray reads 0; also Infinity, MaxValue,
    /// NaN) or anything farther than the cap reads as the cap.
    /// </summary>
    private static float Capped(float distance)
    {
        return distance > 0f && distance < DistanceCap ? distance : DistanceCap;
    }
}
