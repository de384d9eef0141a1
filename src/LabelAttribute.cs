/*
 * Attribute that stores one label string, exposed read-only through Label.
 */
using System;

public class LabelAttribute : Attribute {
    private string label;

    public LabelAttribute(string label) {
        this.label = label;
    }

    public string Label {
        get {
            return label;
        }
    }
}
