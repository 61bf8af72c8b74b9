/*
 * Keeps one shared, newest-first list of puzzle links and ages the stored links each time a new
 * one arrives. StorePuzzleLink and the PuzzleLinkList setter both reset puzzleReceivedTime.
 * StorePuzzleLink then uses the gap since that reset to raise timeElapsed and lower expiryTime on
 * every other link, and puts the incoming link at the front. The lookups scan the list linearly by
 * puzzleId, and GetPuzzleRequestCount reads PlayerInfo to skip the current player's own puzzles.
 */
using System.Collections.Generic;

using Messages;

using System;

using CommonLib;

public class GameData {
    private static readonly GameData instance = new GameData();

    private List<PuzzleLink> puzzleLinkList = new List<PuzzleLink>();
    private DateTime puzzleReceivedTime = DateTime.Now;

    private GameData() {
    }

    public static GameData Instance {
        get {
            return instance;
        }
    }

    public void StorePuzzleLink(PuzzleLink puzzleLink) {
        if (puzzleLink != null) {
            // Whole milliseconds since the last store or list replacement. Integer division drops
            // the remainder, so 15,009 ticks (1.5009 ms) gives 1.
            long timeElapsed = DateTime.Now.Subtract(puzzleReceivedTime).Ticks/TimeSpan.TicksPerMillisecond;
            puzzleReceivedTime = DateTime.Now;

            int len = puzzleLinkList.Count;
            PuzzleLink linkToDelete = null;
            // A link whose puzzleId matches the incoming one is not aged, and if several match,
            // the last one is removed. Example: 1500 ms since the last receipt adds 1500 to every
            // other link's timeElapsed and takes 1500 off its expiryTime.
            for (int i = 0; i < len; i++) {
                if (puzzleLink.puzzle.puzzleId == puzzleLinkList[i].puzzle.puzzleId) {
                    linkToDelete = puzzleLinkList[i];
                }
                else {
                    puzzleLinkList[i].timeElapsed += timeElapsed;
                    puzzleLinkList[i].expiryTime -= timeElapsed;
                }
            }
            if (linkToDelete != null) {
                puzzleLinkList.Remove(linkToDelete);
            }
            // The new link goes in front without aging, which keeps the list newest first.
            puzzleLinkList.Insert(0, puzzleLink);
        }
    }

    public List<PuzzleLink> PuzzleLinkList {
        // Copies the entries into the existing list rather than swapping the reference, so a list
        // already obtained from the getter sees the new contents.
        set {
            puzzleReceivedTime = DateTime.Now;
            puzzleLinkList.Clear();
            int len = value.Count;
            for (int i = 0; i < len; i++) {
                puzzleLinkList.Add(value[i]);
            }
        }
        get {
            return puzzleLinkList;
        }
    }

    public int GetPuzzleRequestCount() {
        int count = 0;
        int len = puzzleLinkList.Count;
        for (int i = 0; i < len; i++) {
            if (puzzleLinkList[i].status == (int) PuzzleLink.PuzzleStatus.REQUEST &&
                puzzleLinkList[i].puzzle.owner.playerId != PlayerInfo.Instance.playerId) {
                count++;
            }
        }
        return count;
    }

    public PuzzleLink GetPuzzleLink(long puzzleId) {
        int len = puzzleLinkList.Count;
        for (int i = 0; i < len; i++) {
            // Returns the first match, or null when no link has this puzzleId.
            if (puzzleLinkList[i].puzzle.puzzleId == puzzleId) {
                return puzzleLinkList[i];
            }
        }
        return null;
    }

    public Puzzle GetPuzzle(long puzzleId) {
        int len = puzzleLinkList.Count;
        for (int i = 0; i < len; i++) {
            if (puzzleLinkList[i].puzzle.puzzleId == puzzleId) {
                return puzzleLinkList[i].puzzle;
            }
        }
        return null;
    }

    public DateTime PuzzleReceivedTime {
        get {
            return puzzleReceivedTime;
        }
    }
}
