// Stand-in for the energy-bar UI widget's component: its values only; it draws nothing.
using System;
using UnityEngine;

public class EnergyBar : MonoBehaviour {
    public int valueCurrent;
    public int valueMin;
    public int valueMax;

    /// <summary>
    /// Reads the current value; set, stores it clamped between valueMin and valueMax.
    /// </summary>
    public float ValueF {
        get { return valueCurrent; }
        set { valueCurrent = (int)Math.Clamp(value, valueMin, valueMax); }
    }
}
