/*
 * Plain mutable record with public From, To, Prize and Index fields.
 */
using System;

namespace BRITEVEX.Shared.Tournamania.Model
{
	public class ContestDistributionModel
	{


		public int From;
		
		public int To;

		public double Prize;
		
		public int Index;

	}
}
