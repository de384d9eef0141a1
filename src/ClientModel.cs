/*
 * Keeps every live model in one static registry keyed by string id. Each constructor registers the
 * new instance, replacing any earlier entry under the same id, and all lookups read that shared
 * registry until ClearAll empties it. The generic subclass narrows lookups to T and defines
 * equality and hashing by id alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.Client;
using UnityEngine;

public abstract class ClientModel : ITargetable
{
    private static Dictionary<string, ClientModel> items = new Dictionary<string, ClientModel>();

    protected string id = Guid.NewGuid().ToString();

    public ClientModel(string id)
    {
        this.id = id;
        // Indexer assignment overwrites an existing entry instead of throwing; a null id makes the
        // dictionary throw ArgumentNullException.
        items[id] = this;
    }

    public string Id => id;

    public static ClientModel FromId(string id)
    {
        // Null or empty ids return null without touching the registry.
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }

        items.TryGetValue(id, out var outResult);
        return outResult;
    }

    public static bool TryGetFromId(string id, out ClientModel result)
    {
        result = FromId(id);

        return result != null;
    }

    public static List<ClientModel> GetAll()
    {
        return items.Values.ToList();
    }

    public static void ClearAll()
    {
        items.Clear();
    }
}

public abstract class ClientModel<T> : ClientModel where T: ClientModel
{
    public ClientModel(string id) : base(id)
    {
    }

    public override bool Equals(object obj)
    {
        if (!(obj is T))
            return false;

        return ((T)obj).Id == id;
    }

    public override int GetHashCode()
    {
        return id.GetHashCode();
    }

    public new static T FromId(string id)
    {
        return ClientModel.FromId(id) as T;
    }

    public new static List<T> GetAll()
    {
        return ClientModel.GetAll().OfType<T>().ToList();
    }

    public static bool TryGetFromId(string id, out T result)
    {
        // The flag comes from the untyped lookup, so it can be true while result is null when the
        // registered model is not a T.
        bool success = ClientModel.TryGetFromId(id, out var outResult);
        result = outResult as T;

        return success;
    }
}
