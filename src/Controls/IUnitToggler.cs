/*
 * Contract with a single parameterless ToggleUnit method that returns nothing.
 */
using System.Windows.Controls;

namespace Xact.Controls
{
    public interface IUnitToggler
    {
		void ToggleUnit();
    }
}
