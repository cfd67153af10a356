/*
 * Steers a bike with an EvolvingBikeBrain whose weights come from BikeEvolver, and gathers fitness
 * figures for that evolver. Each Update fires at most one powerup and fills the shared BikeState
 * with jump feasibility, a Mood order, and obstacle and influence readings. It then either obeys a
 * forced order directly or hands the state to the brain. Brain outputs turn or jump the bike only
 * in PASSIVE mode, once responseTime has passed since the last turn. Disabling the component stops
 * the brain's Think coroutine and registers fitness built from lifetime, successful decisions and
 * kills.
 */
using UnityEngine;


/// <summary>
/// AIPlayer3 is the newest thing from our AI project.
/// This is where we use an evolving algorithm 
/// </summary>
[System.Serializable]
[RequireComponent(typeof(BikeScript))]
public class AIPlayer3 : MonoBehaviour
{
    //sets the minimum response time to the set time.
    public float responseTime = 0.08f;
    /// <summary>
    /// A kill is credited only if the victim is within this distance; UpdateKills compares it
    /// squared.
    /// </summary>
    public float minPKDistance = 20f;
    /// <summary>
    /// A kill also needs the last turn to be less than this many seconds ago.
    /// </summary>
    public float minPKTime = 1f;
    private float timeBeforeSuccessful = 5f; // Time for which to register as having had a successful time (and thus, successful decision)

    // The BikeScript for our AI.
    private BikeScript bikeScript;
    // The evolving bike brain for our AI Decisions.
    private EvolvingBikeBrain brain;

    // Has there been an order between left and right?
    private bool turnOrder;

    #region Fitness Details
    // The lifetime of the brain
    private int numSuccessfulDecisions;
    /// <summary>
    /// Turns and jumps both count as decisions; Update later credits them as successful.
    /// </summary>
    private int numDecisions;
    private int numKills;
    private float lifetime;
    #endregion

    // Record of our bike state.
    private EvolvingBikeBrain.BikeState aistate;

    public AudioSource scream;
    private float timeSinceLastScream;

    public void Awake()
    {
        bikeScript = (BikeScript)GetComponent(typeof(BikeScript));
    }

    public void Start()
    {
        // decisionTime starts between -5 and 5, so bikes reach their first brain-driven turn at
        // different moments. A negative start delays that turn until the timer climbs past
        // responseTime. The arrays are sized here for the fixed slots that Update writes.
        aistate = new EvolvingBikeBrain.BikeState
        {
            decisionTime = Random.Range(-5f, 5f),
            obstacleDistances = new float[6],
            turnCounts = new int[2],
            influences = new float[3],
        };
        // NextBikeWeights is read once per bike, when Start runs.
        this.brain = new EvolvingBikeBrain(BikeEvolver.NextBikeWeights);
        // Think runs as a coroutine; OnEnable restarts it and OnDisable stops it.
        StartCoroutine(((Brain)this.brain).Think());
    }

    public void OnEnable()
    {
        // On the first enable, OnEnable runs before Start, so brain is still null and Start
        // launches the coroutine instead. Later re-enables restart it here.
        if (brain != null)
        {
            StartCoroutine(((Brain)brain).Think());
        }
    }

    public void OnDisable()
    {
        Debug.Log("AI was disabled!");
        ((Brain)brain).StopThinking();
        // Each disable calls Register with the fitness accumulated since Start; the counters are
        // not reset.
        RegisterToEvolve();
    }

    public void UpdateKills(Vector3 enemyPos)
    {
        // Squared distance avoids a square root. With minPKDistance 20, a victim counts when the
        // squared distance is under 400.
        float distSqr = (this.transform.position - enemyPos).sqrMagnitude;

        if (distSqr < minPKDistance * minPKDistance && aistate.decisionTime < minPKTime)
        {
            numKills++;
        }
    }

    public void Update()
    {
        // While paused, nothing is updated, including the scream timer and the fitness lifetime.
        if (Time.timeScale == 0) return;
        timeSinceLastScream += Time.deltaTime;

        // Update what bike state we're feeding into our brain;
        UsesPowerups powerupStuff = (UsesPowerups)gameObject.GetComponent(typeof(UsesPowerups));
        // Scans held powerup slots in order and triggers only the first one ShouldUsePowerup
        // approves.
        for (int i = 0; i < powerupStuff.holdingPowerups.Length; ++i)
        {
            if (powerupStuff.ShouldUsePowerup(i))
            {
                powerupStuff.triggerPowerUp(i);
                break;
            }
        }

        ObstacleDetector od = (ObstacleDetector)gameObject.GetComponent(typeof(ObstacleDetector));

        aistate.canJump = CanJump(od);
        aistate.orders = Mood(od);
        aistate.decisionTime += Time.deltaTime;

        // Slot order is fixed: front, left, right, forward-left, forward-right, then the front
        // arena-bounds distance.
        aistate.obstacleDistances[0] = od.FrontObstacleDistance();
        aistate.obstacleDistances[1] = od.LeftObstacleDistance();
        aistate.obstacleDistances[2] = od.RightObstacleDistance();
        aistate.obstacleDistances[3] = od.ForwardLeftObstacleDistance();
        aistate.obstacleDistances[4] = od.ForwardRightObstacleDistance();
        aistate.obstacleDistances[5] = od.FrontArenaBoundsDistance();

        // Influence costs at the bike's ground position (x, z), looking forward, left and right,
        // stored in slots 0 to 2.
        aistate.influences[0] = bikeScript.influenceMap.GetCost(new Vector2(this.transform.position.x, this.transform.position.z), bikeScript.BikeForwardDirection());
        aistate.influences[1] = bikeScript.influenceMap.GetCost(new Vector2(this.transform.position.x, this.transform.position.z), bikeScript.BikeLeftDirection());
        aistate.influences[2] = bikeScript.influenceMap.GetCost(new Vector2(this.transform.position.x, this.transform.position.z), bikeScript.BikeRightDirection());

        aistate.bikeDistances = od.PlayerDistances();

        // Feed our evolving brain.
        switch (aistate.orders)
        {
            case EvolvingBikeBrain.AIOrders.GO_TO_LEFT_PU:
            // Forced orders turn directly through GoLeft or GoRight and skip brain.Update. These
            // turns still reset the decision timer and count as decisions.
            case EvolvingBikeBrain.AIOrders.MUST_TURN_LEFT:
                GoLeft(true);
                break;
            case EvolvingBikeBrain.AIOrders.GO_TO_RIGHT_PU:
            case EvolvingBikeBrain.AIOrders.MUST_TURN_RIGHT:
                GoRight(true);
                break;
            // Away from what is ahead, to the side with more room.
            case EvolvingBikeBrain.AIOrders.MUST_TURN_AWAY:
                if (od.LeftObstacleDistance() > od.RightObstacleDistance())
                    GoLeft(true);
                else
                    GoRight(true);
                break;
            // PASSIVE, JUST_HAVE_FUN and TAKE_ME_TO_THAT all fall to this branch, so the brain
            // receives the state for all three. Only PASSIVE lets its outputs act below.
            default:
                this.brain.Update(aistate);
                break;
        }

        lifetime += Time.deltaTime;
        // Credits one outstanding decision per frame, either once 5 seconds pass without a turn or
        // while more than 10 decisions are unconfirmed. Example: 15 decisions with 3 successes is
        // a gap of 12; two frames raise successes to 5, and the gap settles at 10.
        if (aistate.decisionTime > timeBeforeSuccessful || numDecisions - numSuccessfulDecisions > 10)
        {
            if (numDecisions > numSuccessfulDecisions)
                numSuccessfulDecisions++;
        }

        // The brain's own turns happen only in PASSIVE mode. Other orders such as JUST_HAVE_FUN or
        // TAKE_ME_TO_THAT neither call brain.Update nor let it act here.
        if (aistate.decisionTime >= responseTime && aistate.orders == EvolvingBikeBrain.AIOrders.PASSIVE)
        {
            // When both outputs are true, only the first call turns. It zeroes decisionTime, so
            // the second call sees 0 and does nothing. turnOrder flips on every turn, so the side
            // given priority alternates.
            bool turnLeft = this.brain.ShouldTurnLeft;
            bool turnRight = this.brain.ShouldTurnRight;

            // Alternate turnLeft and turnRight
            if (turnOrder)
            {
                GoLeft(turnLeft);
                GoRight(turnRight);
            }
            else
            {
                GoRight(turnRight);
                GoLeft(turnLeft);
            }

            // A jump counts as a decision but does not reset decisionTime. aistate.canJump is only
            // passed to the brain and reported in the logs.
            if (this.brain.ShouldJump)
            {
                bikeScript.Jump();
                numDecisions++;

                if (!aistate.canJump)
                    Debug.Log("Jumping when we shouldn't be!");
                else
                    Debug.Log("Jumping " + od.FrontObstacleDistance() + " " + this.transform.rotation);
            }
        }
    }

    /// <summary>
    /// A decisionTime of 0 means a turn was already made this frame. That blocks another turn until
    /// the next Update adds deltaTime.
    /// </summary>
    private void GoLeft(bool left)
    {
        if (left && aistate.decisionTime != 0f)
        {
            bikeScript.TurnLeft();
            aistate.decisionTime = 0;
            // turnCounts[0] tallies lefts and turnCounts[1] tallies rights; the brain sees both
            // through the shared state.
            aistate.turnCounts[0]++;
            numDecisions++;
            turnOrder = !turnOrder;
        }
    }
    private void GoRight(bool right)
    {
        if (right && aistate.decisionTime != 0f)
        {
            bikeScript.TurnRight();
            aistate.decisionTime = 0;
            aistate.turnCounts[1]++;
            numDecisions++;
            turnOrder = !turnOrder;
        }
    }

    public void RegisterToEvolve()
    {
        // The brain is registered with a score computed from totals gathered since Start.
        BikeEvolver.Register(brain, BikeEvolver.EvaluateFitness(lifetime, numSuccessfulDecisions, numKills));
    }

    /// <summary>
    /// Chooses the frame's order with early returns. On lava, it heads for a side whose lava
    /// distance is the smallest of the three and whose obstacle reading exceeds it by more than a
    /// bike length. Otherwise it keeps straight if there is a bike length of room past the front
    /// lava, or else turns away. Off lava, it checks front, left, then right sensor hits for
    /// powerups and beacons, and falls back to PASSIVE.
    /// </summary>
    public EvolvingBikeBrain.AIOrders Mood(ObstacleDetector obstacleDetector)
    {
        // Explanation to what's going on here: If we are not on lava, we will actively look for powerups in range.
        // If we are on lava, we drop all powerups we are looking for and just move off the lava.
        RaycastHit frontObstacleRaycastHit = obstacleDetector.FrontObstacleRaycastHit();
        RaycastHit leftObstacleRaycastHit = obstacleDetector.LeftObstacleRaycastHit();
        RaycastHit rightObstacleRaycastHit = obstacleDetector.RightObstacleRaycastHit();
        EvolvingBikeBrain.AIOrders retval;
        retval = EvolvingBikeBrain.AIOrders.PASSIVE;

        // making sure if the bike is on lava
        if (bikeScript.onLava)
        {
            // Example: left lava 2, right 5, front 4, left obstacle 8, bike length 2. Since 2 is
            // the smallest and 8 - 2 = 6 > 2, the order is GO_TO_LEFT_PU, which Update treats as a
            // forced left turn.
            if (obstacleDetector.LeftLavaDistance() < obstacleDetector.RightLavaDistance() && obstacleDetector.LeftLavaDistance() < obstacleDetector.FrontLavaDistance()
                   && obstacleDetector.LeftObstacleDistance() - obstacleDetector.LeftLavaDistance() > BikeScript.Length())
            {
                retval = EvolvingBikeBrain.AIOrders.GO_TO_LEFT_PU;
                return retval;
            }
            else if (obstacleDetector.RightLavaDistance() < obstacleDetector.LeftLavaDistance() && obstacleDetector.RightLavaDistance() < obstacleDetector.FrontLavaDistance()
                   && obstacleDetector.RightObstacleDistance() - obstacleDetector.RightLavaDistance() > BikeScript.Length())
            {
                retval = EvolvingBikeBrain.AIOrders.GO_TO_RIGHT_PU;
                return retval;
            }
            else if (obstacleDetector.FrontObstacleDistance() - obstacleDetector.FrontLavaDistance() >= BikeScript.Length())
            {
                // JUST_HAVE_FUN leaves the bike unturned: Update passes the state to the brain but
                // acts on none of its outputs for this order.
                retval = EvolvingBikeBrain.AIOrders.JUST_HAVE_FUN;
                return retval;
            }
            else
            {
                retval = EvolvingBikeBrain.AIOrders.MUST_TURN_AWAY;
                return retval;
            }
        }
        else
        {
            // Checks if PU infront
            if (frontObstacleRaycastHit.collider != null)
            {
                // A powerup straight ahead needs no turn, so the bike keeps going.
                if (frontObstacleRaycastHit.collider.tag == "Powerup")
                {
                    retval = EvolvingBikeBrain.AIOrders.JUST_HAVE_FUN;
                    return retval;
                }
                else if ((Beacon)(frontObstacleRaycastHit.collider.GetComponent(typeof(Beacon))) != null)
                {
                    Beacon b1 = (Beacon)(frontObstacleRaycastHit.collider.GetComponent(typeof(Beacon)));

                    // If we see a beacon thatll repel us, turn away
                    if (b1.repelsAI)
                    {

                        // Repels when the beacon is within startRepelDistance now, or will be
                        // after this frame's travel.
                        if (obstacleDetector.FrontObstacleDistance() <= b1.startRepelDistance ||
                           (obstacleDetector.FrontObstacleDistance() - bikeScript.Speed() * Time.deltaTime <= b1.startRepelDistance))
                        {
                            Scream();
                            retval = EvolvingBikeBrain.AIOrders.MUST_TURN_AWAY;
                            return retval;
                        }
                    }
                    // If we see a beacon that'll draw us, see if we're within that range.
                    if (b1.attractsAI)
                    {
                        if (obstacleDetector.FrontObstacleDistance() <= b1.maxAttractDistance)
                        {
                            // An attracting beacon ahead, within maxAttractDistance, triggers an
                            // acceleration powerup attempt and holds course with TAKE_ME_TO_THAT.
                            bikeScript.powerups.TryUsePowerup(PowerupType.Acceleration);
                            retval = EvolvingBikeBrain.AIOrders.TAKE_ME_TO_THAT;
                            return retval;
                        }
                    }
                }
            }
            if (leftObstacleRaycastHit.collider != null)
            {
                if (leftObstacleRaycastHit.collider.tag == "Powerup")
                {
                    retval = EvolvingBikeBrain.AIOrders.GO_TO_LEFT_PU;
                    return retval;
                }
                else if ((Beacon)(leftObstacleRaycastHit.collider.GetComponent(typeof(Beacon))) != null)
                {
                    Beacon b2 = (Beacon)(leftObstacleRaycastHit.collider.GetComponent(typeof(Beacon)));
                    if (b2.attractsAI)
                    {
                        // Side beacons attract only in the band above minAttractDistance up to
                        // maxAttractDistance. Attraction is checked before repulsion.
                        if (obstacleDetector.LeftObstacleDistance() > b2.minAttractDistance && obstacleDetector.LeftObstacleDistance() <= b2.maxAttractDistance)
                        {
                            retval = EvolvingBikeBrain.AIOrders.GO_TO_LEFT_PU;
                            return retval;
                        }
                    }
                    if (b2.repelsAI)
                    {
                        // Side repulsion uses a quarter of startRepelDistance, both now and after
                        // this frame's travel. Example: a startRepelDistance of 8 gives 2 units.
                        if (obstacleDetector.LeftObstacleDistance() <= b2.startRepelDistance * 0.25f &&
                            obstacleDetector.LeftObstacleDistance() - bikeScript.Speed() * Time.deltaTime <= b2.startRepelDistance * 0.25f)
                        {
                            // A side beacon forces a turn away only when the opposite side is
                            // clear for at least two response times of travel.
                            if (obstacleDetector.RightObstacleDistance() >= bikeScript.Speed() * responseTime * 2f)
                            {
                                retval = EvolvingBikeBrain.AIOrders.MUST_TURN_RIGHT;
                                return retval;
                            }
                        }
                    }
                }
            }
            if (rightObstacleRaycastHit.collider != null)
            {
                if (rightObstacleRaycastHit.collider.tag == "Powerup")
                {
                    retval = EvolvingBikeBrain.AIOrders.GO_TO_RIGHT_PU;
                    return retval;
                }
                else if ((Beacon)(rightObstacleRaycastHit.collider.GetComponent(typeof(Beacon))) != null)
                {
                    Beacon b3 = (Beacon)(rightObstacleRaycastHit.collider.GetComponent(typeof(Beacon)));
                    if (b3.attractsAI)
                    {
                        if (obstacleDetector.RightObstacleDistance() > b3.minAttractDistance && obstacleDetector.RightObstacleDistance() <= b3.maxAttractDistance)
                        {
                            retval = EvolvingBikeBrain.AIOrders.GO_TO_RIGHT_PU;
                            return retval;
                        }
                    }
                    if (b3.repelsAI)
                    {
                        if (obstacleDetector.RightObstacleDistance() <= b3.startRepelDistance * 0.25f &&
                            obstacleDetector.RightObstacleDistance() - bikeScript.Speed() * Time.deltaTime <= b3.startRepelDistance * 0.25f)
                        {
                            // Needs the left side clear for Speed × responseTime × 2. Example: 10
                            // × 0.08 × 2 = 1.6 units at speed 10.
                            if (obstacleDetector.LeftObstacleDistance() >= bikeScript.Speed() * responseTime * 2f)
                            {
                                retval = EvolvingBikeBrain.AIOrders.MUST_TURN_LEFT;
                                return retval;
                            }
                        }
                    }
                }
            }

            // No sensor hit produced an order, so the brain decides.
            retval = EvolvingBikeBrain.AIOrders.PASSIVE;
        }
        return retval;
    }

    public void Scream()
    {
        if (AySingleton<LSApplication>.instance.screamsEnabled &&
            bikeScript.Powered() && timeSinceLastScream >= 5f)
        {
            // A random count from 0 to 22050 samples is passed as Play's delay argument.
            ulong sampleOffset = (ulong)(22050 * Random.value);

            scream.Play(sampleOffset);
            timeSinceLastScream = 0f;
        }
    }

    /// <summary>
    /// Same drag model as the other AI: (1 / drag) · ln(1 + drag · speed · time), the distance
    /// travelled when deceleration is drag × speed².
    /// </summary>
    private float FlightDistance(float currentSpeed, float flightTime)
    {
        float drag = bikeScript.Drag();
        float inverseDrag = 1 / drag;
        return inverseDrag * Mathf.Log(drag * flightTime * currentSpeed + 1);
    }

    /// <summary>
    /// Returns whether a jump looks feasible; Update stores the result in the state for the brain.
    /// Checks run in order: blocking tags in front, the wall-end position, flight spans against
    /// front and arena distances, then a raycast pass over half the landing span, which runs at a
    /// rate set by Constants.AIJumpProbability.
    /// </summary>
    private bool CanJump(ObstacleDetector obstacleDetector)
    {
        // if we see a wall directly in front, do not jump
        if (bikeScript != null)//if there's something in front
        {
            RaycastHit frontObstacleRaycastHit = obstacleDetector.FrontObstacleRaycastHit();
            if (frontObstacleRaycastHit.collider != null)//if it exists
            {
                // Don't jump when the landing point would be past the end of the wall in front.
                if (frontObstacleRaycastHit.collider.tag == "Walls")
                {
                    WallScript wallScript = frontObstacleRaycastHit.transform.GetComponent<WallScript>();
                    if (wallScript != null)
                    {
                        // Measures how far the front hit point, taken along the bike's forward
                        // direction, lies from the wall's centre. Hits beyond half the wall length
                        // less two thicknesses block the jump. Example: length 10 and thickness
                        // 0.5 mean hits more than 4 from the centre block it.
                        if (wallScript.Length() / 2f - WallScript.wallThickness * 2f < (transform.position + bikeScript.BikeForwardDirection() * frontObstacleRaycastHit.distance - frontObstacleRaycastHit.transform.position).magnitude)
                        {
                            return false;
                        }
                    }
                }
                //If it's the arena of byebyes, we don't jump.
                if (frontObstacleRaycastHit.collider.tag == "Arena Wall" || frontObstacleRaycastHit.collider.tag == "Forcefield" || frontObstacleRaycastHit.collider.tag == "Player")
                {
                    return false;
                }
            }
        }

        // calculate jump parameters
        float jumpTime = 2 * BikeScript.maxJumpHeight / bikeScript.JumpingSpeed();
        // The forward span uses the up-and-down time 2 × maxJumpHeight / JumpingSpeed; the lateral
        // span doubles that time.
        float takeOffDistanceForwardFacing = FlightDistance(bikeScript.Speed(), jumpTime);
        float takeOffDistanceLateralFacing = FlightDistance(bikeScript.Speed(), 2 * jumpTime);
        float totalLength = takeOffDistanceLateralFacing - BikeScript.Length();

        if (totalLength <= 0f)
            return false;

        // The front obstacle must sit within 1.25 bike lengths of the forward take-off distance.
        // The arena edge must also lie more than two bike lengths beyond the lateral span.
        float distanceError = Mathf.Abs(takeOffDistanceForwardFacing - obstacleDetector.FrontObstacleDistance());
        if (distanceError > BikeScript.Length() * 1.25f ||
            obstacleDetector.FrontArenaBoundsDistance() - takeOffDistanceLateralFacing <= BikeScript.Length() * 2)
        {
            return false;
        }

        // A draw above AIJumpProbability accepts the jump without raycasts. Otherwise, every hit
        // over half the span must be neither arena wall nor forcefield, and must lie within 1.25
        // lengths of the take-off distance less half a length.
        if (UnityEngine.Random.value > Constants.AIJumpProbability)
        {
            return true;
        }
        else
        {
            RaycastHit[] raycasts = obstacleDetector.FrontRaycastHitBrochette(totalLength / 2);

            // Only null refuses here; an empty array skips the loop and allows the jump.
            if (raycasts == null)
            {
                return false;
            }

            for (int i = 0; i < raycasts.Length; i++)
            {
                if (raycasts[i].collider.tag == "Arena Wall" || raycasts[i].collider.tag == "Forcefield")
                {
                    return false;
                }

                distanceError = Mathf.Abs(takeOffDistanceForwardFacing - raycasts[i].distance - BikeScript.Length() / 2);
                if (distanceError > BikeScript.Length() * 1.25f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
