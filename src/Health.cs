/*
 * Serializable pair holding current and maximum health values.
 */
using System;

[System.Serializable]
public class Health {

    public int current;

    public int max;

    public Health () {}
}
