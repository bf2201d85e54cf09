using System;
using Extensions.System;
using UnityEngine;

/// <summary>
/// Serializable state of a named resource that recharges over time; its fields come from
/// serialization and are read through the properties. The internal setters clamp CurrentValue to
/// 0..obtainableMaximum and SecondsToCharge to 0..chargeInterval, so the value can sit above
/// chargableMaximum, where IsCurrentlyChargable turns false.
/// </summary>
[Serializable]
public class RealtimeResource
{
	[SerializeField] private string name;
	[SerializeField] private int currentValue;
	[SerializeField] private int secondsToCharge;
	[SerializeField] private int chargeInterval;
	[SerializeField] private int chargableMaximum;
	[SerializeField] private int obtainableMaximum;

	public string Name { get { return name; } }
	public int CurrentValue { get { return currentValue; } internal set { currentValue = value.ClampTo(0, obtainableMaximum); } }
	public int SecondsToCharge { get { return secondsToCharge; } internal set { secondsToCharge = value.ClampTo(0, chargeInterval); } }
	public int ChargeInterval { get { return chargeInterval; } }
	public int ChargableMaximum { get { return chargableMaximum; } }
	public int ObtainableMaximum { get { return obtainableMaximum; } }

	public bool IsCurrentlyChargable { get { return currentValue < chargableMaximum; } }
}
