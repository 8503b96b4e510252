/*
 * Serializable jump data holding range, blindness, and current and maximum counts.
 */
using System;

[System.Serializable]
public class Jump {

    public int range;

    public int blindness;

    public int current;

    public int max;

    public Jump () {}
}
