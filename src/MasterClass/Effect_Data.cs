namespace MasterClass
{
	/// <summary>
	/// Each value pair is a base and a per-level step: a and b, f and g, c and e.
	/// </summary>
	public class Effect_Data
	{
		public float parameter_a;
		public float parameter_b;
		public float parameter_c;
		public float parameter_e;
		public float parameter_f;
		public float parameter_g;
		public float skill_cd;
	}
}
