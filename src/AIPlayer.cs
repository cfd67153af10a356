/*
 * Drives a computer-controlled bike by steering its BikeScript from obstacle and danger readings.
 * Each frame, Update calls ThinkWhatToDo2 unless a post-turn reaction delay is still counting
 * down. It then refreshes the DangerDetector and stores this frame's side distances for the next
 * frame's gap check. Thinking escapes tight openings, may jump on HARD, looks for side gaps that
 * have just opened, and otherwise turns at random or when there is danger ahead, through
 * MakeRandomTurn2. TurnLeft and TurnRight share a signed spiral counter that biases later choices
 * toward the other side, and each turn rearms the reaction delay.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
[RequireComponent (typeof (BikeScript))]
public class AIPlayer : MonoBehaviour
{
    public enum DifficultySetting { EASY, MEDIUM, HARD };

    /// <summary>
    /// Mean time between random turns, in units of deltaTime times timeScale. Each frame the turn
    /// chance is 1 - exp(-dt / 10.8), about 0.19% for dt = 0.02.
    /// </summary>
    private float expectedActionTime = 10.8f;				// parameter for state machine action times
    /// <summary>
    /// Same model for the urge to jump: with dt = 0.02 the base chance per frame is 1 -
    /// exp(-0.002), about 0.2%.
    /// </summary>
    private float expectedFeelLikeJumpingTime = 10f;
    BikeScript bikeScript;
    /// <summary>
    /// Signed run of same-direction turns: positive values count consecutive lefts and negative
    /// values count consecutive rights. A turn the other way or a successful jump resets it.
    /// </summary>
    private int spiralDetector;
    /// <summary>
    /// Latched true when no side is usable for a turn, and stays true until a jump succeeds.
    /// </summary>
    private bool wantToJump;
    /// <summary>
    /// Previous frame's side distances, written at the end of Update and compared by
    /// ConsiderOpportunityTurn with the current readings.
    /// </summary>
    private float lastLeftDistance;
    private float lastRightDistance;

    public AudioSource scream;
    private float timeSinceLastScream;

    /// <summary>
    /// Set by every turn so that the next thinking pass skips the gap check once; that pass then
    /// clears it.
    /// </summary>
    private bool justTurned;

    private ObstacleDetector obstacleDetector;

    /// <summary>
    /// Tuning values written by the difficulty setter. One instance is created in Awake and kept,
    /// so anything holding the reference sees later changes.
    /// </summary>
    internal class DifficultyParameters
    {
        public bool canJump;
        public float frontChickenDistance;
        public float sideChickenDistance;
        public float reactionDelay;
        public float speedMultiplier;
	}

    private DifficultySetting _difficultySetting;
    private DifficultyParameters _difficultyParameters;

    /// <summary>
    /// Seconds of real time left before the AI thinks again. Each turn sets it from the
    /// difficulty's reactionDelay, and Update counts it down.
    /// </summary>
    public float reactionDelay = 0f;
    private DangerDetector dangerDetector;

    public void Awake()
    {
        _difficultyParameters = new DifficultyParameters();
        timeSinceLastScream = 0f;
        // Starting far away means the first gap check cannot find a side that was previously
        // close, so no gap turn fires on the first frame.
        lastLeftDistance = 1e7f;
        lastRightDistance = 1e7f;
        wantToJump = false;
        spiralDetector = 0;
        bikeScript = (BikeScript)GetComponent (typeof (BikeScript));
        obstacleDetector = (ObstacleDetector)GetComponent(typeof(ObstacleDetector));
        // The detector receives the same parameter object that the difficulty setter fills in
        // later.
        dangerDetector = new DangerDetector(obstacleDetector, _difficultyParameters, bikeScript);
    }

    public void Start()
    {
        StartCoroutine(Start_Coroutine());
    }

    private IEnumerator Start_Coroutine()
    {
        // Disabling the component stops Update calls while this coroutine keeps running, so the AI
        // stays idle for 1.5 seconds and then starts thinking.
        this.enabled = false;

        // wait for the opening cut scene to end
        yield return new WaitForSeconds(1.5f);

        // then enable the script
        this.enabled = true;
    }

    public DifficultySetting difficulty
    {
		get { return _difficultySetting; }
        set 
        { 
            _difficultySetting = value; 

            // sideChickenDistance is 1.33 bike lengths plus a margin of 2 on EASY, 1 on MEDIUM and
            // none on HARD. Lower difficulties also react more slowly and run at a fraction of
            // base acceleration and top speed.
            if (_difficultySetting == DifficultySetting.EASY)
            {
                _difficultyParameters.canJump = false;
                _difficultyParameters.frontChickenDistance = 3f;
                _difficultyParameters.sideChickenDistance = BikeScript.Length() * 1.33f + 2f;
                _difficultyParameters.reactionDelay = 0.5f;
                _difficultyParameters.speedMultiplier = 0.5f;
			}
            else if (_difficultySetting == DifficultySetting.MEDIUM)
            {
                _difficultyParameters.canJump = false;
                _difficultyParameters.frontChickenDistance = 2f;
                _difficultyParameters.sideChickenDistance = BikeScript.Length() * 1.33f + 1f;
                _difficultyParameters.reactionDelay = 0.2f;
                _difficultyParameters.speedMultiplier = 0.65f;
            }
            else if (_difficultySetting == DifficultySetting.HARD)
            {
                _difficultyParameters.canJump = true;
                _difficultyParameters.sideChickenDistance = BikeScript.Length() * 1.33f;
                _difficultyParameters.reactionDelay = 0f;
                _difficultyParameters.speedMultiplier = 1f;
            }
            // Speed is rescaled on every set. For example, MEDIUM gives 0.65 times both the base
            // acceleration and the base maximum speed.
            if (bikeScript != null)
            {
                bikeScript.SetSpeedParameters(BikeScript.bikeBaseAcceleration * _difficultyParameters.speedMultiplier, BikeScript.bikeBaseMaximumSpeed * _difficultyParameters.speedMultiplier);
            }

            // HARD's front margin is assigned only after the speed parameters above, so it is 5%
            // of what CalculateMaxSpeed returns with the new speed settings in place.
            if (_difficultySetting == DifficultySetting.HARD)
            {
                _difficultyParameters.frontChickenDistance = 0.05f * bikeScript.CalculateMaxSpeed();
            }
        }
    }

    public void Update()
    {
        // While the delay is nonzero, the AI does not think at all; only the countdown runs.
        if (reactionDelay == 0f)
        {
            ThinkWhatToDo2(dangerDetector);
        }
        else
        {
            if (Time.timeScale > 0f)
            {
                // Dividing by timeScale turns scaled frame time back into real time, so slow
                // motion does not stretch the delay. At timeScale 0 the countdown pauses.
                reactionDelay -= Time.deltaTime / Time.timeScale;
            }
            if (reactionDelay < 0f)
            {
                reactionDelay = 0f;
            }
        }

        dangerDetector.Update();

        // Side distances are stored after thinking, so the next frame's gap check compares against
        // this frame's values.
        lastLeftDistance = obstacleDetector.LeftObstacleDistance();
        lastRightDistance = obstacleDetector.RightObstacleDistance();

        timeSinceLastScream += Time.deltaTime;
    }

    /// <summary>
    /// Decides one frame's action in priority order. First it escapes a small opening (75% chance),
    /// then it tries a wanted jump on HARD, then the side-gap check, and finally a random or
    /// danger-forced turn. An opening escape or a successful jump ends the frame's thinking.
    /// </summary>
    private void ThinkWhatToDo2(DangerDetector dangerDetector)
    {
        // If we're really close to something forward (danger), or situated on an opening, immediatly react
        if (dangerDetector.SmallOpeningAhead() && UnityEngine.Random.value < 0.75f)
        {
            MakeRandomTurn2(dangerDetector);
            return;
        }

        // The same draw feeds both the jump desire and the random-turn test below.
        float randomValue = UnityEngine.Random.value;

        if (_difficultyParameters.canJump)
        {
            // Once set, here or by MakeRandomTurn2, the wish to jump persists across frames until
            // TryJump succeeds.
            wantToJump = wantToJump || HasDesireToJump(randomValue);
            if (wantToJump)
            {
                bool hasJumped = TryJump(dangerDetector);
                if (hasJumped)
                {
                    wantToJump = false;
                    return;
                }
            }
        }

        if (!justTurned)
        {
            // The coroutine runs synchronously up to its first yield, so its distance reads happen
            // now, before Update overwrites the last-frame values.
            StartCoroutine(ConsiderOpportunityTurn(dangerDetector.GetObstacles()));
        }
        else
        {
            // The gap check is skipped once right after a turn. The distances recorded in the
            // turning frame then become the baseline for the next check.
            justTurned = false;
        }
        // The chance of a random turn this frame is 1 - decisionParam, which spaces random turns
        // expectedActionTime apart on average.
        float decisionParam = Mathf.Exp(-(Time.deltaTime * Time.timeScale) / expectedActionTime);
        if (Mathf.Abs(this.spiralDetector) > 5)
        {
            // When the spiral run exceeds 5 either way, decisionParam is pulled toward 1. For
            // example, 0.05 + 0.95 × 0.99815 ≈ 0.99824, which slightly lowers the random-turn
            // chance.
            decisionParam = AIPlayer.spiralExplorationImpulse + (1 - AIPlayer.spiralExplorationImpulse) * decisionParam;
        }
        // DangerInFront forces a turn regardless of the random draw.
        if (randomValue > decisionParam || dangerDetector.DangerInFront())
        {
            MakeRandomTurn2(dangerDetector);
        }
    }

    /// <summary>
    /// Variant of ThinkWhatToDo2 that works from raw ObstacleDetector distances and never jumps.
    /// </summary>
    public void ThinkWhatToDo(ObstacleDetector obstacleDetector)
    {
        // Both forward diagonals within 1.5 side margins count as a narrow opening, which triggers
        // an immediate turn 75% of the time.
        if (obstacleDetector.ForwardLeftObstacleDistance() <= 1.5f * _difficultyParameters.sideChickenDistance && obstacleDetector.ForwardRightObstacleDistance() <= 1.5f * _difficultyParameters.sideChickenDistance && UnityEngine.Random.value < 0.75f)
        {
            MakeRandomTurn(obstacleDetector);
            return;
        }

        float randomValue = UnityEngine.Random.value;

        if (!justTurned)
        {
            StartCoroutine(ConsiderOpportunityTurn(obstacleDetector));
        }
        else
        {
            justTurned = false;
        }
        float decisionParam = Mathf.Exp(-(Time.deltaTime * Time.timeScale) / expectedActionTime);
        if (Mathf.Abs(this.spiralDetector) > 5)
        {
            decisionParam = AIPlayer.spiralExplorationImpulse + (1 - AIPlayer.spiralExplorationImpulse) * decisionParam;
        }
        float frontObstacleDistance = obstacleDetector.FrontObstacleDistance();
        RaycastHit frontObstacleRaycastHit = obstacleDetector.FrontObstacleRaycastHit();
        if (frontObstacleRaycastHit.collider != null)
        {
            BikeScript otherBikeScript = (BikeScript)frontObstacleRaycastHit.collider.GetComponent(typeof(BikeScript));
            if (otherBikeScript != null)
            {
                // For a bike ahead, its travel over 1.5 frames plus the front margin is
                // subtracted. A bike therefore forces the turn earlier than a static obstacle at
                // the same distance.
                frontObstacleDistance -= otherBikeScript.Speed() * Time.deltaTime * 1.5f + _difficultyParameters.frontChickenDistance;
            }
        }

        // Turns when the front gap, less 1.5 frames of own travel, drops under the front margin.
        // Example on MEDIUM: front 5, speed 10, dt 0.02 gives 5 - 0.3 = 4.7, not below 2, so there
        // is no forced turn.
        if (randomValue > decisionParam || frontObstacleDistance - 1.5f * Time.deltaTime * bikeScript.Speed() < _difficultyParameters.frontChickenDistance)
        {
            MakeRandomTurn(obstacleDetector);
        }
    }

    /// <summary>
    /// Turns toward a side that was close last frame (under 1.5 margins) and is open now (over 2
    /// margins), with a 60% chance per side. Each candidate waits one frame and re-reads its
    /// distance, so a gap that closes again within that frame is dropped. Both sides can fire in
    /// one call.
    /// </summary>
    private IEnumerator ConsiderOpportunityTurn(ObstacleDetector obstacleDetector)
    {
        float currentLeftDistance = obstacleDetector.LeftObstacleDistance();
        float currentRightDistance = obstacleDetector.RightObstacleDistance();

        // Example: with a side margin of 4, a left reading going from 5 to 9 qualifies, since 5 <
        // 6 and 9 > 8.
        if (lastLeftDistance < 1.5 * _difficultyParameters.sideChickenDistance && currentLeftDistance > 2.0f * _difficultyParameters.sideChickenDistance && UnityEngine.Random.value < 0.6)
        {
            yield return null;
            currentLeftDistance = obstacleDetector.LeftObstacleDistance();
            if (currentLeftDistance > 2.0f * _difficultyParameters.sideChickenDistance)
            {
                TurnLeft();
            }
            else
            {
                Debug.Log("Opportunity turn prevented");
            }
        }
        if (lastRightDistance < 1.5 * _difficultyParameters.sideChickenDistance && currentRightDistance > 2.0f * _difficultyParameters.sideChickenDistance && UnityEngine.Random.value < 0.6)
        {
            yield return null;
            currentRightDistance = obstacleDetector.RightObstacleDistance();
            if (currentRightDistance > 2.0f * _difficultyParameters.sideChickenDistance)
            {
                TurnRight();
            }
            else
            {
                Debug.Log("Opportunity turn prevented");
            }
        }
    }

    /// <summary>
    /// Returns true with chance 1 - decisionParam. The threshold is squared once for a spiral run
    /// over 2, and again when both sides are within the side margin. Each squaring raises the
    /// chance: 0.998 becomes about 0.996, then about 0.992.
    /// </summary>
    private bool HasDesireToJump(float randomValue)
    {
        float decisionParam = Mathf.Exp(-(Time.deltaTime * Time.timeScale) / expectedFeelLikeJumpingTime);
        // We want to jump a little more when we're spiraling, to escape the loop.
        if (Mathf.Abs(this.spiralDetector) > 2)
        {
            decisionParam *= decisionParam;
        }
        if (obstacleDetector.LeftObstacleDistance() <= _difficultyParameters.sideChickenDistance && obstacleDetector.RightObstacleDistance() <= _difficultyParameters.sideChickenDistance)
        {
            decisionParam *= decisionParam;
        }

        return randomValue > decisionParam;
    }

    private bool TryJump(DangerDetector dangerDetector)
    {
        bool canJump = dangerDetector.SafeToJump();

        if (canJump)
        {
            bikeScript.Jump();
            // A jump clears the spiral run, so turn biasing starts afresh.
            spiralDetector = 0;
        }

        return canJump;
    }

    /// <summary>
    /// Estimates whether a jump clears what lies ahead. It needs no arena wall in front, a positive
    /// landing span, at least one hit along that span, and every hit near the forward take-off
    /// distance.
    /// </summary>
    private bool CanJump(ObstacleDetector obstacleDetector)
    {
        // if we see a wall directly in front, do not jump
        if (bikeScript != null)
        {
            RaycastHit frontObstacleRaycastHit = obstacleDetector.FrontObstacleRaycastHit();
            if (frontObstacleRaycastHit.collider != null && frontObstacleRaycastHit.collider.tag == "Arena Wall")
            {
                return false;
            }
        }

        // calculate jump parameters
        float jumpTime = 2 * BikeScript.maxJumpHeight / bikeScript.JumpingSpeed();
        // The forward span uses the up-and-down time 2 × maxJumpHeight / JumpingSpeed; the lateral
        // span uses twice that time.
        float takeOffDistanceForwardFacing = FlightDistance(bikeScript.Speed(), jumpTime);
        float takeOffDistanceLateralFacing = FlightDistance(bikeScript.Speed(), 2 * jumpTime);
        float totalLength = takeOffDistanceLateralFacing - BikeScript.Length();

        // verificación geométrica

        if (totalLength <= 0f)
            return false;

        // verificar obstaculos enfrente
        RaycastHit[] raycasts = obstacleDetector.FrontRaycastHitBrochette(totalLength);
        // With no hits along the span there is nothing to clear, so there is no jump.
        if (raycasts.Length == 0)
        {
            return false;
        }
        Debug.Log(raycasts.Length);

        for (int i = 0; i < raycasts.Length; i++)
        {
            if (raycasts[i].collider.tag == "Arena Wall")
            {
                return false;
            }

            // Each hit must lie within three quarters of a bike length of the take-off distance
            // less half a length. Example: take-off 6 and length 2 give a target of 5, so hits
            // from 3.5 to 6.5 are accepted.
            float distanceError = Mathf.Abs(takeOffDistanceForwardFacing - raycasts[i].distance - BikeScript.Length() / 2);
            if (distanceError > BikeScript.Length() * 3f / 4f)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Distance covered in flightTime from currentSpeed when deceleration is drag × speed², that is
    /// ln(1 + drag·v·t) / drag. Example: drag 0.1, v 10, t 1 gives 10 × ln 2 ≈ 6.93, versus 10
    /// without drag.
    /// </summary>
    private float FlightDistance(float currentSpeed, float flightTime)
    {
        float drag = bikeScript.Drag();
        float inverseDrag = 1 / drag;
        return inverseDrag * Mathf.Log(drag * flightTime * currentSpeed + 1);
    }

    /// <summary>
    /// Picks a turn from DangerDetector readings. With neither side safe, it screams and queues a
    /// jump. With both safe, it chooses at random, weighted by each side's distance to danger. With
    /// one safe, it turns toward the side with the greater danger distance.
    /// </summary>
    public void MakeRandomTurn2(DangerDetector dangerDetector)
    {
        bool safeLeft = dangerDetector.SafeToTurnLeft();
        bool safeRight = dangerDetector.SafeToTurnRight();
        float leftDanger = dangerDetector.DistanceToDanger(DangerDetector.Direction.LEFT);
        float rightDanger = dangerDetector.DistanceToDanger(DangerDetector.Direction.RIGHT);

        if (!safeLeft && !safeRight)
        {
            Scream();
            wantToJump = true;
        }
        else if (safeLeft && safeRight)
        {
            // Left is chosen in proportion to its share of the room; left 6 and right 2 give 0.75.
            float leftProb = leftDanger / (leftDanger + rightDanger);
            // if spiralDetector is >= 2, you have been turning left at least 2 times, choose right
            if (spiralDetector >= 2)
            {
                // After two or more lefts, the left chance shrinks to a tenth, so 0.5 becomes
                // 0.05. After two or more rights, it is mapped to 0.9 + 0.1 × p, so 0.5 becomes
                // 0.95.
                leftProb *= AIPlayer.spiralChanceReduction;
            }
            // if spiralDetector is <= -2, you have been turning right at least 2 times, choose left
            if (spiralDetector <= -2)
            {
                leftProb = leftProb * AIPlayer.spiralChanceReduction + 1 - AIPlayer.spiralChanceReduction;
            }
            float myRandomValue = UnityEngine.Random.value;
            if (myRandomValue < leftProb)
            {
                TurnLeft();
            }
            else
            {
                TurnRight();
            }
        }
        else if (rightDanger > leftDanger)
        {
            TurnRight();
        }
        else
        {
            TurnLeft();
        }
    }

    public void MakeRandomTurn(ObstacleDetector obstacleDetector)
    {
        float leftObstacleDistance = obstacleDetector.LeftObstacleDistance();
        float rightObstacleDistance = obstacleDetector.RightObstacleDistance();
        // The distance covered in 1.25 reaction delays; a side closer than this is ruled out. On
        // HARD the delay is 0, so only a zero reading counts.
        float safetyDistance = 1.25f * _difficultyParameters.reactionDelay * bikeScript.Speed();
        // Left is checked first. If that side is too close, the bike turns right only when right
        // is strictly farther; otherwise it screams and queues a jump.
        if (leftObstacleDistance <= safetyDistance)
        {
            if (rightObstacleDistance > leftObstacleDistance)
            {
                TurnRight();
            }
            else
            {
                Scream();
                wantToJump = true;
            }
        }
        else if (rightObstacleDistance <= safetyDistance)
        {
            if (leftObstacleDistance > rightObstacleDistance)
            {
                TurnLeft();
            }
            else
            {
                Scream();
                wantToJump = true;
            }
        }
        else
        {
            float randomValue = UnityEngine.Random.value;
            float leftProb = leftObstacleDistance / (leftObstacleDistance + rightObstacleDistance);
            // if spiralDetector is >= 2, you have been turning left at least 2 times, choose right
            if (spiralDetector >= 2)
            {
                leftProb *= AIPlayer.spiralChanceReduction;
            }
            // if spiralDetector is <= -2, you have been turning right at least 2 times, choose left
            if (spiralDetector <= -2)
            {
                leftProb = leftProb * AIPlayer.spiralChanceReduction + 1 - AIPlayer.spiralChanceReduction;
            }
            //"leftProb" is the probability of turning left (normal value = 0.5)
            if (randomValue < leftProb)
            {
                TurnLeft();
            }
            else
            {
                TurnRight();
            }
        }
    }

    public void Scream()
    {
        // Plays only if screams are enabled globally, the bike is powered, and at least 5 seconds
        // have passed since the last scream.
        if (AySingleton<LSApplication>.instance.screamsEnabled && bikeScript.Powered() && timeSinceLastScream >= 5f)
        {
            // A random count from 0 to 22050 samples is passed as Play's delay argument.
            ulong sampleOffset = (ulong)(22050 * UnityEngine.Random.value);

            scream.Play(sampleOffset);
            timeSinceLastScream = 0f;
        }
    }

    /// <summary>
    /// Consecutive rights lower spiralDetector by one each. A right after any left resets it to 0
    /// rather than -1. Example: 3, then right gives 0, right gives -1, right gives -2, which starts
    /// biasing toward left.
    /// </summary>
    public void TurnRight()
    {
        // we have just turned right, so
        // if we were turning left, reset the "to the left" counter
        // and start counting towards "to the right"
        if (spiralDetector <= 0)
        {
            spiralDetector -= 1;
        }
        else
        {
            spiralDetector = 0;
        }
        bikeScript.TurnRight();
        justTurned = true;
        // Each turn rearms the reaction delay, so on EASY the AI stops thinking for 0.5 s after
        // turning.
        reactionDelay = _difficultyParameters.reactionDelay;
    }

    public void TurnLeft()
    {
        // we have just turned left, so
        // if we were turning right, reset the "to the right" counter
        // and start counting towards "to the left"
        if (spiralDetector >= 0)
        {
            spiralDetector += 1;
        }
        else
        {
            spiralDetector = 0;
        }
        bikeScript.TurnLeft();
        justTurned = true;
        reactionDelay = _difficultyParameters.reactionDelay;
    }

    /// <summary>
    /// Multiplier applied to the chance of continuing in the spiral's direction once two same-way
    /// turns have been made.
    /// </summary>
    [NonSerialized] public static float spiralChanceReduction = 0.1f;
    /// <summary>
    /// Weight that pulls the random-turn threshold toward 1 once the spiral run exceeds 5.
    /// </summary>
    [NonSerialized] public static float spiralExplorationImpulse = 0.05f;
}
