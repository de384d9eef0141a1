using System;

namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// Handles a result at once; the queue goes on when it returns.
    /// </summary>
    public delegate void InstantResultHandler<in T>(T gameResult) where T : GameResult;

    /// <summary>
    /// Handles a result over time; the queue goes on once finishTask is called.
    /// </summary>
    public delegate void AsyncResultHandler<in T>(T gameResult, Action finishTask) where T : GameResult;

    /// <summary>
    /// Tells whether a handler takes a result.
    /// </summary>
    public delegate bool ResultValidator<in T>(T gameResult) where T : GameResult;
}
