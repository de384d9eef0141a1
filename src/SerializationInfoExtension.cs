using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Class containing extension methods for SerializationInfo;
/// </summary>
public static class SerializationInfoExtension
{
    /// <summary>
    /// Gets a value from a SerializationInfo object with a given id and sets result to that value. Returns false if the id cannot be found.
    /// </summary>
    /// <typeparam name="T">Type of the value that should be returned.</typeparam>
    /// <param name="info">Info that is supposed to contain the given value.</param>
    /// <param name="id">Id of the value that should be returned.</param>
    /// <param name="result">The value that will be returned. Set to default if no value was found.</param>
    /// <returns>Whether or not the value with the given id was found within info.</returns>
    public static bool GetValueSafe<T>(this SerializationInfo info, string id, out T result)
    {
        SerializationInfoEnumerator infoEnumerator = info.GetEnumerator();
        while (infoEnumerator.MoveNext())
        {
            if (infoEnumerator.Name == id)
            {
                // Only the first entry with a matching name is considered. If its value has
                // another type, the search stops and the result is false.
                if (infoEnumerator.Current.Value is T)
                {
                    result = (T)infoEnumerator.Current.Value;
                    return true;
                }
                else
                {
                    break;
                }
            }
        }

        result = default(T);
        return false;
    }

    /// <summary>
    /// Gets a list from a SerializationInfo object with a given id and sets result to that list. Sets result to an empty list if the id cannot be found.
    /// </summary>
    /// <typeparam name="T">Type of the elements on the list that should be returned.</typeparam>
    /// <param name="info">Info that is supposed to contain the given list.</param>
    /// <param name="id">Id of the list that should be returned.</param>
    /// <param name="result">The list that will be returned.</param>
    /// <returns>Whether or not the list with the given id was found within info.</returns>
    /// <remarks>
    /// This method instead of getting a list T[] and returning a new List T`.
    /// </remarks>
    public static bool GetListSafe<T>(this SerializationInfo info, string id, out List<T> result)
    {
        T[] array;
        if (info.GetValueSafe(id, out array))
        {
            // The result is a copy, so changing the returned list does not affect the serialized
            // array.
            result = new List<T>(array);
            return true;
        }
        result = new List<T>();
        return false;
    }

    /// <summary>
    /// Adds a list with a given id to this SerializationInfo object
    /// </summary>
    /// <typeparam name="T">Type of the elements on the list that should be passed.</typeparam>
    /// <param name="info">SerializationInfo object to add the list to.</param>
    /// <param name="id">Unique id that will reference this list.</param>
    /// <param name="list">List of objects of the generic type.</param>
    public static void AddList<T>(this SerializationInfo info, string id, List<T> list)
    {
        // Stored as an array, which is the form GetListSafe reads back. A null list throws here.
        info.AddValue(id, list.ToArray());
    }
}
