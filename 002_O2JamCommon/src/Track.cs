/*
 * Declares a delegate type taking one int channel and returning nothing.
 */
using UnityEngine;

public delegate void TrackProcess(int channel);
