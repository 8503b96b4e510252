/*
 * Serializable data holder that records a CellObject as its source.
 */
using System;

[System.Serializable]
public class Anim {

    public CellObject source;

    public Anim () {}
}
