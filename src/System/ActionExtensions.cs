/*
 * Adds Dispatch to Action and to Action with one to four arguments. It invokes the delegate only
 * when it isn't null, so an event or field with no handlers can be raised without a null check.
 * Because it is declared in namespace System, it is visible wherever System is imported.
 */
using System;

namespace System 
{
    public static class ActionExtensions 
    {
        public static void Dispatch<T>(this Action<T> action, T value) 
        {
            if (action != null) 
            {
                // A multicast delegate runs its handlers in subscription order, and an exception
                // from one stops the rest.
                action(value);    
            }                        
        }

        public static void Dispatch<T1,T2>(this Action<T1, T2> action, T1 value1, T2 value2)
        {
            if (action != null)
            {
                action(value1, value2);
            }
        }

        public static void Dispatch<T1, T2, T3>(this Action<T1, T2, T3> action, T1 value1, T2 value2, T3 value3)
        {
            if (action != null)
            {
                action(value1, value2, value3);
            }
        }

        public static void Dispatch<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> action, T1 value1, T2 value2, T3 value3, T4 value4)
        {
            if (action != null)
            {
                action(value1, value2, value3, value4);
            }
        }

        public static void Dispatch(this Action action) 
        {
            if (action != null) 
            {
                action();    
            }                        
        }        
    }    
}
