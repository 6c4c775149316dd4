/*
 * Serializable set of coin lines, each with a lane, start, end and jump flag.
 */
using System;
using UnityEngine;

[Serializable]
public class CoinPattern
{
    public CoinLine[] coinLines;
}
