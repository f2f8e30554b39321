// Stand-in for Energy Bar Toolkit's EnergyBar: a bar's maximum and current value.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
	public int valueMax;
	public int valueCurrent;
}
