/*
 * Holds one integer per target kind and serves both as a preference table and as a description of
 * a target's type. RateTarget returns the highest preference among the kinds the target has
 * non-zero. ProcessMembers applies a two-int operation to every public int field by reflection,
 * which gives member-wise + and -. ToString lists the same fields.
 */
using UnityEngine;
using System.Reflection;

[System.Serializable]
public class TargetMatch {
	// enemy
	public int fighter;
	public int corvette;
	public int frigate;
	public int carrier;
	
	// should not matter for enemy
	public int leviathan;
	public int turret;
	public int subsystem;
	public int objective;
	
	public int RateTarget (TargetMatch targetType) {
		
		Rating rating = new Rating ();
		// Calculate updates the Rating as a side effect, and the TargetMatch built by
		// ProcessMembers is discarded. Preferences fighter 3 and frigate 5 rate a target with only
		// frigate set at 5, and a target with only carrier set at 0. Since rating starts at 0, the
		// result is never negative.
		ProcessMembers (this, targetType, rating.Calculate);
		return rating.rating;
	}
	
	public override string ToString ()
	{
		string str = "{ ";
		
		FieldInfo[] fields = GetType().GetFields();
		foreach (FieldInfo field in fields)
		{
			if (field.FieldType == typeof(int))
			{
				str += field.Name + " = " + (int) field.GetValue(this) + "; ";
			}
		}
		
		return str + "}";
	}
	
	class Rating {
		public int rating;
		
		public int Calculate (int targetPreference, int targetType)
		{
			if (targetType != 0)
			{
				if (targetPreference > rating)
				{
					rating = targetPreference;
				}
			}
			
			return 0;
		}
	}
	
	public delegate int Operation (int lhs, int rhs);
	
	static int Add (int lhs, int rhs) { return lhs + rhs; }
	static int Subtract (int lhs, int rhs) { return lhs - rhs; }
	
	public static TargetMatch ProcessMembers (TargetMatch lhs, TargetMatch rhs, Operation operation)
	{
		TargetMatch tt = new TargetMatch();
		
		FieldInfo[] fields = lhs.GetType().GetFields();
		foreach (FieldInfo field in fields)
		{
			// Fields of any other type are skipped, both here and in ToString.
			if (field.FieldType == typeof(int))
			{
				int lhsvalue = (int) field.GetValue(lhs);
				int rhsvalue = (int) field.GetValue(rhs);
				field.SetValue(tt, operation(lhsvalue, rhsvalue));
			}
		}
		
		return tt;
	}
	
	public static TargetMatch operator + (TargetMatch lhs, TargetMatch rhs) { return ProcessMembers(lhs, rhs, Add); }
	public static TargetMatch operator - (TargetMatch lhs, TargetMatch rhs) { return ProcessMembers(lhs, rhs, Subtract); }
}
