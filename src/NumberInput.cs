/*
 * Integer stepper that clamps Value to MinValue through MaxValue, shows it in Label and calls
 * OnChange after each step. OnEnable only clamps and redraws, without calling OnChange. At a bound
 * a step leaves Value unchanged but still calls OnChange; for example, with MaxValue 5 and Value
 * 5, OnNext goes to 6, is clamped back to 5, and fires.
 */
using UnityEngine;
using System;

public class NumberInput : MonoBehaviour 
{
	public UILabel Label;

	public int Value;
	public int MinValue;
	public int MaxValue;
	
	public Action OnChange;

	public void OnEnable()
	{
		if(Value < MinValue)
			Value = MinValue;
		
		if(Value > MaxValue)
			Value = MaxValue;
		
		Label.text = Value.ToString();
	}
	
	public void OnNext()
	{
		Value++;
		
		if(Value > MaxValue)
			Value = MaxValue;
		
		Label.text = Value.ToString();
		
		if(OnChange != null)
			OnChange();
	}
	
	public void OnPrev()
	{
		Value--;
		
		if(Value < MinValue)
			Value = MinValue;
		
		Label.text = Value.ToString();
		
		if(OnChange != null)
			OnChange();
	}
}
