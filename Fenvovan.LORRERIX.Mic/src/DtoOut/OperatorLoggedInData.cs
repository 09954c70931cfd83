/*
 * Immutable record of one operator's name and login time, used by the operator state lookups.
 */
using System;

namespace Fenvovan.LORRERIX.Mic.DtoOut
{
	public class OperatorLoggedInData
	{
		public string Name { get; }

		public DateTime TimestampLogin { get; }

		public OperatorLoggedInData(string name, DateTime timestamp)
		{
			Name = name;
			TimestampLogin = timestamp;
		}
	}
}
