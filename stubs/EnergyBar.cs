// Stand-in for the energy bar asset: it holds the value that the bar shows.
using UnityEngine;

public class EnergyBar : MonoBehaviour {
	public int valueCurrent;
}
