using System;

namespace Highscores2
{
	// Helper used for marshaling data

	public interface Marshal
	{
		/// <summary>
		/// Each overload reads or writes one named field through its ref argument.
		/// </summary>
		void Marshal(string name, ref DateTime date);
		void Marshal(string name, ref string txt);
		void Marshal(string name, ref int val);
	}
}
