/*
 * Base for result groups: stores the callback, fetches the game result queue at construction and
 * makes subclasses remove the listeners they add.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;

public abstract class ResultGroup<TGroup>
{
    protected Action<TGroup, Action> callback;
    protected ServiceReference<IGameService> gameService;
    protected GameResultQueue resultQueue;

    public ResultGroup(Action<TGroup, Action> callback)
    {
        this.callback = callback;
        // The queue is resolved in the constructor, so the game service must be available whenever
        // a group is created.
        resultQueue = gameService.Reference.GameResultQueue;
    }

    public abstract void RemoveListeners();
}
