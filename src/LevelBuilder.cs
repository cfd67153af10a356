/*
 * Level holds one stage's starting lives, stage index, name, arena image type and its list of
 * rounds; LevelBuilder has only empty Start and Update methods.
 */
using System.Collections.Generic;
using UnityEngine;

// regarding survival mode controller
public class Level
{
    // various stats
    public int startingLives;
    public int stageIndex;
    public List<Round> rounds;
    public string name;
    public ArenaThumbnail.ArenaName arenaImageType;

    // our ctor
    public Level(int index, int approxNumOfRounds = 3)
    {
        stageIndex = index;
        // The capacity only sizes the list up front; it starts empty and callers add the rounds
        // themselves.
        rounds = new List<Round>(approxNumOfRounds);
        name = "uknown arena";
    }
}

public class LevelBuilder
{
    void Start()
    {

    }

    void Update()
    {

    }
}
