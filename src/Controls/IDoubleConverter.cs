/*
 * Contract with a single Convert method that maps one double to another.
 */
using System;

namespace Xact.Controls
{
	public interface IDoubleConverter
	{
		double Convert(double value);
	}
}
