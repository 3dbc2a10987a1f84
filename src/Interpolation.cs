using System;

namespace EvmeTo
{
	/// <summary>
	/// Maps the elapsed part of an action, from 0 to 1, to the part of the way covered.
	/// </summary>
	public class Interpolation
	{
		private const double m = 1.0 / 1024;

		public static readonly Interpolation sine = new Interpolation(a => (1 - Math.Cos(a * Math.PI)) / 2);
		public static readonly Interpolation exp10In = new Interpolation(a => (Math.Pow(2, 10 * (a - 1)) - m) / (1 - m));
		public static readonly Interpolation exp10Out = new Interpolation(a => 1 - (Math.Pow(2, -10 * a) - m) / (1 - m));

		private Func<double, double> function;

		private Interpolation(Func<double, double> function)
		{
			this.function = function;
		}

		public float apply(float a)
		{
			return (float)this.function(a);
		}
	}
}
