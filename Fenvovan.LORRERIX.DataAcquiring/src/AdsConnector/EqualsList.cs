/*
 * Gives a list value equality: it equals another EqualsList of the same element type holding equal
 * items in the same order.
 */
using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
	public class EqualsList<T> : List<T>
	{
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			var otherList = obj as EqualsList<T>;
			if (otherList == null)
			{
				return false;
			}

			if (otherList.Count != this.Count)
			{
				return false;
			}

			for (int i = 0; i < otherList.Count; i++)
			{
				if (!object.Equals(this[i], otherList[i]))
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			// Equal lists always share a count, so this hash stays consistent with Equals.
			return this.Count;
		}
	}
}
