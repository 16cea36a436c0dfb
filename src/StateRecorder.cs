/*
 * Keeps an undo history of GameMove objects as a last-in, first-out stack, created on first
 * record. RestoreState pops the newest move and replays it on the map while IsRestoring reads
 * true.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class StateRecorder : SingletonBehaviour<StateRecorder> {
    Stack<GameMove> history;
    bool isRestoring;

    public void RecordState(GameMove newState)
    {
        if (history == null)
            history = new Stack<GameMove>();

        history.Push(newState);
    }

    public GameMove GetLatestMove()
    {
        // Call only when HistoryIsEmpty is false; Peek needs a created, non-empty stack.
        return history.Peek();
    }

    public void RestoreState(Map theMap)
    {
        if (HistoryIsEmpty())
            return;

        // The move is popped before it is replayed, so it leaves the history.
        GameMove latestState = history.Pop();
        isRestoring = true;
        latestState.Restore(theMap);
        isRestoring = false;
    }

    /// <summary>
    /// True while a move is being undone, so cards going back are not scored as new moves.
    /// </summary>
    public bool IsRestoring
    {
        get { return isRestoring; }
    }

    public bool HistoryIsEmpty()
    {
        return history == null || history.Count == 0;
    }

    public void ClearHistory()
    {
        if (history != null)
        {
            history.Clear();
        }
    }
}
