/*
 * Attribute holding a list of event types, copied from the params array into a List that
 * EventTypes returns directly.
 */
using System;
using System.Collections.Generic;

public class ConstraintForEventTypesAttribute : Attribute {
    private List<Type> eventTypes;

    public ConstraintForEventTypesAttribute(params Type[] eventTypes) {
        this.eventTypes = new List<Type>(eventTypes);
    }

    public List<Type> EventTypes {
        get {
            return eventTypes;
        }
    }
}
